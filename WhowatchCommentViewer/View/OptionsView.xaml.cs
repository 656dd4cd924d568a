/*
 * Code-behind for the options window, linking it to view-model messages sent through the MVVM
 * Light default messenger. The constructor registers three handlers: the OK and Cancel messages
 * close the window, and the font-selector message opens a modal font dialog owned by this window
 * and placed near the mouse pointer. OnClosing removes all three registrations before the base
 * closing logic runs, so a closed window no longer reacts to later messages.
 */
using GalaSoft.MvvmLight.Messaging;
using pelreria.MyCommon;
using pelreria.WpfCommon;
using System;
using System.ComponentModel;
using System.Windows;

namespace WhowatchCommentViewer.View
{
    /// <summary>
    /// OptionsView.xaml の相互作用ロジック
    /// </summary>
    public partial class OptionsView : Window
    {
        public OptionsView()
        {
            InitializeComponent();

            Messenger.Default.Register<OptionsViewOkMessage>(this, _ =>
            {
                Close();
            });
            Messenger.Default.Register<OptionsViewCancelMessage>(this, _ =>
            {
                Close();
            });

            Messenger.Default.Register<ShowFontSelectorViewOkMessage>(this, _ =>
            {
                try
                {
                    var v = new FontSelectorView();
                    // If the Locator resource is missing or of another type, locator is null and
                    // the next line throws; the catch logs it at Info level and no dialog opens.
                    var locator = Application.Current.Resources["Locator"] as ViewModel.ViewModelLocator;
                    v.DataContext = locator.Font;

                    var p = Tools.GetShowPos(Tools.GetMousePos(), v);
                    v.Owner = this;
                    v.Left = p.X;
                    v.Top = p.Y;
                    v.ShowDialog();
                }
                catch (Exception e)
                {
                    ExceptionLogger.Logging(LogLevel.Info, e);
                }
            });
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            Messenger.Default.Unregister<OptionsViewOkMessage>(this);
            Messenger.Default.Unregister<OptionsViewCancelMessage>(this);
            Messenger.Default.Unregister<ShowFontSelectorViewOkMessage>(this);
            base.OnClosing(e);
        }
    }
}
