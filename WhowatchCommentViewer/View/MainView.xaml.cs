/*
 * Connects the main window to its view model through MvvmLight's default Messenger. The
 * constructor's registrations turn view-model messages into closing the window, opening a user
 * window, showing the modal options dialog and showing error boxes. Loading calls
 * MainViewModel.OnLoaded; closing calls OnClosing, then unregisters this window from the
 * Messenger.
 */
using GalaSoft.MvvmLight.Messaging;
using System.ComponentModel;
using System.Windows;
using WhowatchCommentViewer.ViewModel;

namespace WhowatchCommentViewer.View
{
    /// <summary>
    /// MainView.xaml の相互作用ロジック
    /// </summary>
    public partial class MainView : Window
    {
        public MainView()
        {
            InitializeComponent();

            Messenger.Default.Register<MainViewCloseMessage>(this, _ => Close());
            Messenger.Default.Register<ShowUserMessage>(this, m =>
            {
                new UserView { DataContext = m.ViewModel, Owner = this }.Show();
            });
            Messenger.Default.Register<ShowOptionsMessage>(this, m =>
            {
                // ShowDialog blocks here until the options dialog closes.
                new OptionsView { DataContext = new OptionsViewModel(m.Options), Owner = this }.ShowDialog();
            });
            Messenger.Default.Register<ShowErrorMessage>(this, m =>
            {
                MessageBox.Show(this, m.Message, m.Caption, MessageBoxButton.OK, MessageBoxImage.Error);
            });

            // DataContext must already be a MainViewModel when the window loads, or this cast
            // throws.
            Loaded += (s, e) => ((MainViewModel)DataContext).OnLoaded();
        }

        /// <summary>
        /// Polling and the plugins end with the window.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            ((MainViewModel)DataContext).OnClosing();
            Messenger.Default.Unregister(this);
        }
    }
}
