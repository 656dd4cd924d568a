/*
 * Loads plugins and the assemblies they depend on. CreatePluginDomain builds a child AppDomain
 * rooted in a subfolder of the main application. SetAssemblyResolve records a source path, a zip
 * archive or a plain folder, and hooks a resolver that serves missing dependencies from that
 * source. GetPlugin loads an assembly from a path or raw bytes, instantiates each public concrete
 * PluginBase type except PluginProxy, and wraps each instance in a PluginContext. _path and
 * _dirType belong to one instance, so SetAssemblyResolve must run before that instance's resolver
 * is asked for anything.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Permissions;

namespace WhowatchCommentViewer.Plugin {
    public class Proxy : MarshalByRefObject {
        private enum DirType {
            Normal,
            Zip,
        }

        /// <summary>
        /// Incremented on each call, so domains are named plugin0, plugin1 and so on.
        /// </summary>
        private static int _num = 0;

        public static AppDomain CreatePluginDomain(AppDomain mainDomain, string pluginDirName) {
            AppDomainSetup info = new AppDomainSetup();
            // The child domain probes for assemblies in the main base directory joined with
            // pluginDirName, while reusing the main domain's config file and application name.
            info.ApplicationBase = mainDomain.SetupInformation.ApplicationBase + "\\" + pluginDirName;
            info.ConfigurationFile = mainDomain.SetupInformation.ConfigurationFile;
            info.ApplicationName = mainDomain.SetupInformation.ApplicationName;
            // MultiDomainHost shares only strong-named, globally installed assemblies between
            // domains; plugin assemblies are loaded separately in each domain.
            info.LoaderOptimization = LoaderOptimization.MultiDomainHost;
            return AppDomain.CreateDomain(string.Format("plugin{0}", _num++), null, info);
        }

        /// <summary>
        /// Callers must hold the Infrastructure security permission; the null return keeps the
        /// loader from ever expiring.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService() {
            return null;
        }

        private string _path;
        private DirType _dirType;
        public void SetAssemblyResolve(AppDomain appDomain, string path) {
            _path = path;
            // The check ignores case, so both "plugin.zip" and "Plugin.ZIP" select zip mode; any
            // other path is treated as a folder.
            if(_path.ToLower().EndsWith(".zip")) {
                _dirType = DirType.Zip;
            } else {
                _dirType = DirType.Normal;
            }
            // this should only run in the plugin hosting subdomain
            appDomain.AssemblyResolve += AppDomain_AssemblyResolve;
        }

        /// <summary>
        /// Looks up "&lt;Name&gt;.dll" and an optional "&lt;Name&gt;.pdb" by exact entry name in
        /// the archive, where Name is the simple name parsed from the full assembly name. It
        /// returns null when the dll entry is absent.
        /// </summary>
        private static Assembly LoadAssemblyFromZip(string zipFilePath, string fullname) {
            var assName = new AssemblyName(fullname);
            string dllName = assName.Name + ".dll";
            string pdbName = assName.Name + ".pdb";

            FileStream fileStream = null;
            try {
                fileStream = File.OpenRead(zipFilePath);
                using (ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Read)) {
                    // The archive now owns the file stream and closes it on dispose, so the local
                    // is cleared to keep finally from disposing it twice. If the ZipArchive
                    // constructor throws, finally still closes the stream.
                    fileStream = null;

                    ZipArchiveEntry dllEntry = archive.GetEntry(dllName);
                    ZipArchiveEntry pdbEntry = archive.GetEntry(pdbName);
                    if(dllEntry == null) {
                        //not found
                        return null;
                    }

                    byte[] rawAssembly;
                    using(MemoryStream dllMs = new MemoryStream()) {
                        using(Stream dllStream = dllEntry.Open())
                        {
                            dllStream.CopyTo( dllMs );
                        }
                        dllMs.Position = 0;
                        rawAssembly = dllMs.ToArray();
                    }

                    byte[] rawSymbolStore = null;
                    if(pdbEntry != null) {
                        using(MemoryStream pdbMs = new MemoryStream()) {
                            using(Stream pdbStream = pdbEntry.Open())
                            {
                                pdbStream.CopyTo( pdbMs );
                            }
                            pdbMs.Position = 0;
                            rawSymbolStore = pdbMs.ToArray();
                        }
                    }
                    // The assembly is loaded from bytes with no file location; rawSymbolStore
                    // stays null when the archive has no pdb.
                    return Assembly.Load(rawAssembly, rawSymbolStore);
                }
            } finally {
                if (fileStream != null) {
                    fileStream.Dispose();
                }
            }
        }

        private Assembly AppDomain_AssemblyResolve(object sender, ResolveEventArgs args) {
            var assName = new AssemblyName(args.Name);
            var name = assName.Name;
            //resourcesバグ回避
            if(name.EndsWith(".resources")){
                return null;
            }
            string dllName = name + ".dll";
            if(_dirType == DirType.Zip) {
                try {
                    return LoadAssemblyFromZip(_path, args.Name);
                } catch(FileNotFoundException) {
                    return null;
                }
            } else {
                // The bare file name is resolved against the process's current directory.
                if(File.Exists(dllName)) {
                    return Assembly.LoadFrom(dllName);
                } else {
                    // dll must be in appdomain base path
                    return null;
                }
            }
        }

        private List<PluginContext> GetPlugin(Assembly ass) {
            var list = new List<PluginContext>();
            // A type qualifies only if it is exported, concrete and assignable to PluginBase.
            // PluginProxy is excluded so it is not treated as a plugin of its own.
            var types = ass.GetExportedTypes()
                                .Where(t => {return !t.IsInterface && !t.IsAbstract; })
                                .Where(t => { return typeof(PluginBase).IsAssignableFrom(t); })
                                .Where(t => { return t != typeof(PluginProxy); })
                                .ToArray();
            var mainDomain = AppDomain.CurrentDomain;
            for(int i = 0; i < types.Length; i++)
            {
                Type t = types[i];
                // Null results, from types that do not yield a PluginBase instance, are skipped,
                // so the list may be shorter than the number of matching types.
                var context = CreatePlugin(mainDomain, ass, t);
                if(context != null) {
                    list.Add(context);
                }
            }
            return list;
        }

        public List<PluginContext> GetPlugin(string assPath) {
            // LoadFrom keeps the file's location, so its dependencies can also be found next to
            // it.
            Assembly ass = Assembly.LoadFrom(assPath);
            return GetPlugin(ass);
        }

        public List<PluginContext> GetPlugin(byte[] rawAssembly, byte[] rawSymbolStore) {
            Assembly ass = Assembly.Load(rawAssembly, rawSymbolStore);
            return GetPlugin(ass);
        }

        public PluginContext CreatePlugin(AppDomain domain, Assembly assembly, Type type) {
            // CreateInstance needs a public parameterless constructor and throws if none exists;
            // exceptions from the plugin's constructor also reach the caller.
            PluginBase plugin = Activator.CreateInstance(type) as PluginBase;
            if(plugin != null) {
                return new PluginContext(domain, assembly, plugin);
            }
            return null;

        }
    }
}
