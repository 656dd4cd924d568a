/*
 * Starts the application by setting process-wide HTTPS options and making sure the plugin folder
 * holds Plugin.dll, copied from the dll folder when it is absent. When launched with "/updated
 * <pid>", it first waits for that process to exit and then deletes every *.old file under the
 * current directory. It then loads options and plugins, builds the main view model from a data
 * provider, the options and the plugin proxies, and gives it to the "Locator" resource. The same
 * options object is saved on session end and on exit, and unhandled exceptions are only logged.
 */
using System;
using System.IO;
using System.Windows;
using WhowatchCommentViewer.Model;

namespace WhowatchCommentViewer
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        const string settingsFilename = "options.xml";
        Options options;
        PluginManager pluginManager;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            // Accepts a server certificate only when certificate validation reports no policy
            // errors.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (c, gs, s, errors) =>
            {
                return errors == System.Net.Security.SslPolicyErrors.None;
            };

            Directory.CreateDirectory(Options.PluginDirRelativePath);
            string pluginBase = "dll";
            // The copy runs only when the plugin file is missing, so an existing plugin is never
            // overwritten. Any copy failure is swallowed and startup continues.
            if (!File.Exists(Options.PluginDirRelativePath + @"\Plugin.dll"))
            {
                try
                {
                    File.Copy(pluginBase + @"\Plugin.dll", Options.PluginDirRelativePath + @"\Plugin.dll");
                    if (File.Exists(pluginBase + @"\Plugin.pdb"))
                    {
                        File.Copy(pluginBase + @"\Plugin.pdb", Options.PluginDirRelativePath + @"\Plugin.pdb");
                    }
                }
                catch
                {
                    //コピー失敗、無視
                }
            }

            var args = Environment.GetCommandLineArgs();
            int pid;
            // args[0] is the executable path, so at least three entries are needed. For example,
            // "app.exe /updated 1234" waits for process 1234.
            if (args.Length > 2 && args[1] == "/updated" && int.TryParse(args[2], out pid))
            {
                try
                {
                    var killTarget = System.Diagnostics.Process.GetProcessById(pid);
                    // Blocks startup until the given process ends. An unknown pid makes
                    // GetProcessById throw, and that exception is ignored.
                    killTarget.WaitForExit();
                }
                catch (Exception) { }

                try
                {
                    //古いファイル削除
                    var oldFiles = Directory.GetFiles(".", "*.old", SearchOption.AllDirectories);
                    // Each delete has its own try, so one locked file does not stop the others
                    // from being removed.
                    foreach (var file in oldFiles)
                    {
                        try
                        {
                            File.Delete(file);
                        }
                        catch
                        { }
                    }
                }
                catch
                { }
            }

            if (!Directory.Exists(Options.SettingsDirRelativePath))
            {
                Directory.CreateDirectory(Options.SettingsDirRelativePath);
            }
            options = Options.Load();

            pluginManager = new PluginManager();
            // Plugins are resolved from the executable's directory, while the copy above uses
            // paths relative to the current directory.
            string progdir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            pluginManager.Load(progdir, Options.PluginDirName);

            var dataProvider = new DataProvider(new WhowatchLib.WhowatchServer());
            options = Options.Load();
            var mainViewModel = new ViewModel.MainViewModel(dataProvider, options, pluginManager.ProxyList);

            var locator = App.Current.Resources["Locator"] as ViewModel.ViewModelLocator;
            locator.Main = mainViewModel;
        }

        protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
        {
            Exiting();
            base.OnSessionEnding(e);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            Exiting();
            base.OnExit(e);
        }

        /// <summary>
        /// This can run on both session end and exit. A save failure is logged and not rethrown, so
        /// shutdown continues.
        /// </summary>
        private void Exiting()
        {
            try
            {
                Options.Save(options);
            }
            catch (Exception ex)
            {
                pelreria.MyCommon.ExceptionLogger.Logging(pelreria.MyCommon.LogLevel.Error, ex, "");
            }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is not always an Exception, in which case ex is null when it is
            // logged.
            var ex = e.ExceptionObject as Exception;
            pelreria.MyCommon.ExceptionLogger.Logging(pelreria.MyCommon.LogLevel.Error, ex, "UnhandledException");
        }
    }
}
