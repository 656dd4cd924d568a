/*
 * Abstract base that every plugin derives from: subclasses must supply the name, description, host
 * reference, Run and ShowSettingView, while the three event hooks default to doing nothing. A null
 * lease keeps remote references alive for as long as the domain lives. Subclasses release
 * resources by overriding Dispose(bool).
 */
using System;

namespace WhowatchCommentViewer.Plugin {
    public abstract class PluginBase : MarshalByRefObject, IDisposable {
        bool disposedValue = false;

        public virtual void OnCommentReceived(CommentData data) { }
        public virtual void OnLoaded() { }
        public virtual void OnClosing() { }

        public abstract string Name { get; }
        public abstract string Description { get; }

        public abstract PluginHostBase Host { get; set; }

        public abstract void Run();
        public abstract void ShowSettingView();
        public override object InitializeLifetimeService() {
            return null;
        }

        /// <summary>
        /// disposedValue makes repeated Dispose calls, or a later finalizer call, run the cleanup
        /// only once.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if(!disposedValue) {
                disposedValue = true;
            }
        }

        ~PluginBase() {
            // このコードを変更しないでください。クリーンアップ コードを 'Dispose(bool disposing)' メソッドに記述します
            Dispose(false);
        }

        public void Dispose() {
            // このコードを変更しないでください。クリーンアップ コードを 'Dispose(bool disposing)' メソッドに記述します
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
