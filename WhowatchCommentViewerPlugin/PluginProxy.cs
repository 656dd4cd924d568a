/*
 * Forwards every PluginBase member, including the Host getter and setter, straight to a wrapped
 * plugin instance. Callers then hold a PluginProxy rather than the plugin object itself.
 */
namespace WhowatchCommentViewer.Plugin {
    public class PluginProxy : PluginBase {
        private readonly PluginBase _plugin;
        public PluginProxy(PluginBase plugin) {
            _plugin = plugin;
        }

        public override string Name => _plugin.Name;
        public override string Description => _plugin.Description;

        public override void ShowSettingView() {
            _plugin.ShowSettingView();
        }

        public override PluginHostBase Host {
            get { return _plugin.Host; }
            set { _plugin.Host = value; }
        }

        public override void Run() {
            _plugin.Run();
        }

        public override void OnLoaded() {
            _plugin.OnLoaded();
        }

        public override void OnClosing() {
            _plugin.OnClosing();
        }

        public override void OnCommentReceived(CommentData data) {
            _plugin.OnCommentReceived(data);
        }

        /// <summary>
        /// The wrapped plugin is disposed only on an explicit Dispose, not from the finalizer,
        /// where that object may already have been finalized. The base call then sets the disposed
        /// flag.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing) {
                _plugin.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
