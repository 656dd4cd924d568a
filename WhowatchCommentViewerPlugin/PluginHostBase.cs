/*
 * Abstract host-side object given to plugins, exposing the settings directory and the main
 * window's position and size. Its null lease keeps it reachable for the domain's whole lifetime.
 */
using System;

namespace WhowatchCommentViewer.Plugin {
    public abstract class PluginHostBase : MarshalByRefObject {
        public abstract string SettingsDirPath { get; }

        public abstract double MainViewLeft { get; }
        public abstract double MainViewTop { get; }
        public abstract double MainViewWidth { get; }
        public abstract double MainViewHeight { get; }

        public override object InitializeLifetimeService() {
            return null;
        }
    }
}
