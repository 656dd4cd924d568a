using System;
using System.Diagnostics;
using System.IO;
using WhowatchCommentViewer.Plugin;

namespace SamplePlugin
{
    /// <summary>
    /// The bundled example plugin: appends every comment it receives to a log file in the
    /// host's settings folder.
    /// </summary>
    public class CommentLogPlugin : PluginBase
    {
        public override string Name => "CommentLog";
        public override string Description => "Appends each comment to CommentLog.txt in the settings folder.";
        public override PluginHostBase Host { get; set; }

        public string LogPath => Path.Combine(Host.SettingsDirPath, "CommentLog.txt");

        public override void OnCommentReceived(CommentData data)
        {
            File.AppendAllText(LogPath, string.Format("{0}\t{1}\t{2}{3}", data.Nickname, data.UserType, data.Comment, Environment.NewLine));
        }

        /// <summary>
        /// Opens the log in its associated program.
        /// </summary>
        public override void Run()
        {
            if (File.Exists(LogPath))
            {
                Process.Start(LogPath);
            }
        }

        /// <summary>
        /// There is nothing to set: shows the folder the log is written to.
        /// </summary>
        public override void ShowSettingView()
        {
            Process.Start(Host.SettingsDirPath);
        }
    }
}
