/*
 * Code-behind for the user window; its only logic decides which hyperlink clicks are opened.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace WhowatchCommentViewer.View
{
    /// <summary>
    /// UserView.xaml の相互作用ロジック
    /// </summary>
    public partial class UserView : Window
    {
        public UserView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            var uri = e.Uri;
            // Only absolute http or https URIs are passed to the shell's default handler; null,
            // relative and other-scheme links are ignored.
            if (uri != null && uri.IsAbsoluteUri
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(uri.ToString());
            }
        }
    }
}
