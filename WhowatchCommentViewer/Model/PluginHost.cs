using System;
using System.IO;
using System.Windows;
using WhowatchCommentViewer.Plugin;

namespace WhowatchCommentViewer.Model
{
    /// <summary>
    /// What a plugin may read of the viewer. The main window's values are read on its dispatcher,
    /// since plugins call from other threads.
    /// </summary>
    public class PluginHost : PluginHostBase
    {
        public override string SettingsDirPath => Path.GetFullPath(Options.SettingsDirRelativePath);

        public override double MainViewLeft => ReadMainView(w => w.Left);
        public override double MainViewTop => ReadMainView(w => w.Top);
        public override double MainViewWidth => ReadMainView(w => w.Width);
        public override double MainViewHeight => ReadMainView(w => w.Height);

        private static double ReadMainView(Func<Window, double> read)
        {
            return Application.Current.Dispatcher.Invoke(() => read(Application.Current.MainWindow));
        }
    }
}
