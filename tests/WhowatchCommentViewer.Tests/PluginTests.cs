using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Remoting;
using WhowatchCommentViewer.Plugin;
using Xunit;

namespace WhowatchCommentViewer.Tests
{
    public class PluginTests
    {
        class TestHost : PluginHostBase
        {
            public string Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            public override string SettingsDirPath => Dir;
            public override double MainViewLeft => 0;
            public override double MainViewTop => 0;
            public override double MainViewWidth => 0;
            public override double MainViewHeight => 0;
        }

        static string PluginFolder(string name)
        {
            var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }

        static string SendComment(string dirName, string path, Func<Proxy, System.Collections.Generic.List<PluginContext>> getPlugin)
        {
            var domain = Proxy.CreatePluginDomain(AppDomain.CurrentDomain, dirName);
            try
            {
                var proxy = (Proxy)domain.CreateInstanceFromAndUnwrap(typeof(Proxy).Assembly.Location, typeof(Proxy).FullName);
                proxy.SetAssemblyResolve(domain, path);
                if (path.EndsWith(".zip"))
                {
                    // The folder holds no Plugin.dll: the name resolves only through the archive.
                    Assert.Equal("Plugin", domain.Load("Plugin").GetName().Name);
                }
                var plugin = Assert.Single(getPlugin(proxy)).PluginProxy;
                Assert.True(RemotingServices.IsTransparentProxy(plugin));
                var host = new TestHost();
                Directory.CreateDirectory(host.Dir);
                plugin.Host = host;
                plugin.OnCommentReceived(new CommentData("なまえ", "BY_PUBLIC", false, "こんにちは", true));
                return File.ReadAllText(Path.Combine(host.Dir, "CommentLog.txt"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void DllPluginInOwnDomainLogsComment()
        {
            var dir = PluginFolder("plugins_dll");
            var path = Path.Combine(dir, "Plugin.dll");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugin.dll"), path);
            Assert.Equal("なまえ\tBY_PUBLIC\tこんにちは" + Environment.NewLine, SendComment("plugins_dll", path, p => p.GetPlugin(path)));
        }

        [Fact]
        public void ZipPluginInOwnDomainLogsComment()
        {
            var zip = Path.Combine(PluginFolder("plugins_zip"), "Plugin.zip");
            using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                archive.CreateEntryFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugin.dll"), "Plugin.dll");
            }
            byte[] bytes;
            using (var archive = ZipFile.OpenRead(zip))
            using (var ms = new MemoryStream())
            {
                archive.GetEntry("Plugin.dll").Open().CopyTo(ms);
                bytes = ms.ToArray();
            }
            Assert.Contains("こんにちは", SendComment("plugins_zip", zip, p => p.GetPlugin(bytes, null)));
        }
    }
}
