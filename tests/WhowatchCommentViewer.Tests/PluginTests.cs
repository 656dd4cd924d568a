using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Remoting;
using WhowatchCommentViewer.Model;
using WhowatchCommentViewer.Plugin;
using Xunit;

namespace WhowatchCommentViewer.Tests
{
    public class PluginTests
    {
        static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// The folder is wiped first, so files left by an earlier run cannot change how many
        /// plugins load.
        /// </summary>
        static string PluginFolder(string name)
        {
            var dir = Path.Combine(BaseDir, name);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }

        static void ZipPlugin(string zipPath, string entryName)
        {
            using (var archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                archive.CreateEntryFromFile(Path.Combine(BaseDir, "Plugin.dll"), entryName);
            }
        }

        [Fact]
        public void PluginManagerLoadsDllAndZipPluginsThatLogComments()
        {
            var dir = PluginFolder("plugins_manager");
            File.Copy(Path.Combine(BaseDir, "Plugin.dll"), Path.Combine(dir, "Plugin.dll"));
            ZipPlugin(Path.Combine(dir, "Zipped.zip"), "Zipped.dll");
            File.WriteAllText(Path.Combine(dir, "readme.txt"), "not a plugin");
            // This archive's entry is not named after the archive. Together with readme.txt, it is
            // expected to give no proxy, which leaves exactly two.
            ZipPlugin(Path.Combine(dir, "Broken.zip"), "Other.dll");

            var manager = new PluginManager();
            manager.Load(BaseDir, "plugins_manager");

            Assert.Equal(2, manager.ProxyList.Count);
            Assert.All(manager.ProxyList, p => Assert.True(RemotingServices.IsTransparentProxy(p)));
            // Both expected lines land in one CommentLog.txt under the first proxy's settings
            // folder. The zipped copy also reports the name "CommentLog", because it is the same
            // Plugin.dll renamed.
            var settings = manager.ProxyList[0].Host.SettingsDirPath;
            Directory.CreateDirectory(settings);
            var log = Path.Combine(settings, "CommentLog.txt");
            // The old log is deleted so that only this run's two lines are read.
            File.Delete(log);
            foreach (var plugin in manager.ProxyList)
            {
                plugin.OnCommentReceived(new CommentData("なまえ", "BY_PUBLIC", false, "こんにちは " + plugin.Name, true));
            }
            Assert.Equal(new[] { "なまえ\tBY_PUBLIC\tこんにちは CommentLog", "なまえ\tBY_PUBLIC\tこんにちは CommentLog" }, File.ReadAllLines(log));
        }

        public class ReleasingPlugin : SamplePlugin.CommentLogPlugin
        {
            /// <summary>
            /// The flag is static, so it can be read after the instance is gone. It records whether
            /// Dispose came through the disposing path.
            /// </summary>
            public static bool Released;
            protected override void Dispose(bool disposing)
            {
                Released = disposing;
                base.Dispose(disposing);
            }
        }

        [Fact]
        public void DisposingAContextReleasesItsPlugin()
        {
            var type = typeof(ReleasingPlugin);
            // The plugin is created in the current domain, so the static flag it sets is the one
            // this test reads.
            new Proxy().CreatePlugin(AppDomain.CurrentDomain, type.Assembly, type).Dispose();
            Assert.True(ReleasingPlugin.Released);
        }

        [Fact]
        public void ZipDomainResolvesAssembliesFromTheArchive()
        {
            var zip = Path.Combine(PluginFolder("plugins_zip"), "Bundle.zip");
            ZipPlugin(zip, "Plugin.dll");
            var domain = Proxy.CreatePluginDomain(AppDomain.CurrentDomain, "plugins_zip");
            try
            {
                var proxy = (Proxy)domain.CreateInstanceFromAndUnwrap(typeof(Proxy).Assembly.Location, typeof(Proxy).FullName);
                proxy.SetAssemblyResolve(domain, zip);
                // The folder holds no Plugin.dll: only the archive can give it.
                Assert.Equal("Plugin", domain.Load("Plugin").GetName().Name);
                // A name that neither the folder nor the archive holds must still fail normally.
                Assert.Throws<FileNotFoundException>(() => domain.Load("Missing"));
            }
            finally
            {
                // Unloading in finally frees the domain even when an assertion throws.
                AppDomain.Unload(domain);
            }
        }
    }
}
