/*
 * Pairs a plugin assembly's file location with a PluginProxy that wraps the plugin instance.
 * Callers reach the plugin only through PluginProxy. Disposing the context disposes the proxy,
 * which in turn disposes the wrapped plugin.
 */
using System;
using System.Reflection;

namespace WhowatchCommentViewer.Plugin {
    public sealed class PluginContext :MarshalByRefObject, IDisposable {
        private PluginBase _pluginProxy;
        private bool disposedValue = false;

        public string Location { get; }

        public PluginBase PluginProxy {
            get { return _pluginProxy; }
        }

        public PluginContext(AppDomain appDomain, Assembly pluginAssembly, PluginBase plugin) {
            Location = pluginAssembly.Location;
            // The proxy is stored as a PluginBase, so callers see the same member set as the
            // plugin itself.
            _pluginProxy = new PluginProxy(plugin);
        }

        /// <summary>
        /// A null lease means the context is never collected by remoting while its domain lives.
        /// </summary>
        public override object InitializeLifetimeService() {
            return null;
        }

        void Dispose(bool disposing) {
            if(!disposedValue) {
                if(_pluginProxy != null) {
                    _pluginProxy.Dispose();
                }

                disposedValue = true;
            }
        }

        ~PluginContext() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
