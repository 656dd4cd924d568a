using pelreria.MyCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using WhowatchCommentViewer.Plugin;

namespace WhowatchCommentViewer.Model
{
    /// <summary>
    /// Loads every .dll and .zip of the plugin folder, each into an application domain of its own.
    /// </summary>
    public class PluginManager
    {
        /// <summary>
        /// Each loaded plugin's PluginProxy, already given its Host.
        /// </summary>
        public List<PluginBase> ProxyList { get; } = new List<PluginBase>();

        public void Load(string progdir, string pluginDirName)
        {
            foreach (var path in Directory.GetFiles(Path.Combine(progdir, pluginDirName)))
            {
                var extension = Path.GetExtension(path).ToLower();
                if (extension != ".dll" && extension != ".zip")
                {
                    continue;
                }
                try
                {
                    var domain = Proxy.CreatePluginDomain(AppDomain.CurrentDomain, pluginDirName);
                    // The domain's base is the plugin folder, so the Proxy assembly is named by its location.
                    var proxy = (Proxy)domain.CreateInstanceFromAndUnwrap(typeof(Proxy).Assembly.Location, typeof(Proxy).FullName);
                    proxy.SetAssemblyResolve(domain, path);
                    var contexts = extension == ".dll" ? proxy.GetPlugin(path) : GetZipPlugin(proxy, path);
                    foreach (var context in contexts)
                    {
                        context.PluginProxy.Host = new PluginHost();
                        ProxyList.Add(context.PluginProxy);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionLogger.Logging(LogLevel.Error, ex, "plugin " + path);
                }
            }
        }

        /// <summary>
        /// The plugin in Foo.zip is Foo.dll (with Foo.pdb when present).
        /// </summary>
        private static List<PluginContext> GetZipPlugin(Proxy proxy, string path)
        {
            var name = Path.GetFileNameWithoutExtension(path);
            using (var archive = ZipFile.OpenRead(path))
            {
                return proxy.GetPlugin(ReadEntry(archive, name + ".dll"), ReadEntry(archive, name + ".pdb"));
            }
        }

        private static byte[] ReadEntry(ZipArchive archive, string entryName)
        {
            var entry = archive.GetEntry(entryName);
            if (entry == null)
            {
                return null;
            }
            using (var stream = entry.Open())
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
