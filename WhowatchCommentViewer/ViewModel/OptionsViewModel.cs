/*
 * Lets the options dialog change the shared Options directly, and records every property's value
 * at construction so Cancel can write them all back. OK saves options.xml and logs a failed save
 * instead of letting it throw. It then sends SetAddingCommentDirection, so MainViewModel can
 * reverse the rows if needed, followed by OptionsViewOkMessage.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using pelreria.MyCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace WhowatchCommentViewer.ViewModel
{
    /// <summary>
    /// The options dialog edits the viewer's Options in place, so the rows change at once. Cancel
    /// puts back the values they had when the dialog opened.
    /// </summary>
    public class OptionsViewModel : ViewModelBase
    {
        private readonly Dictionary<PropertyInfo, object> _original;

        public Options Options { get; }
        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand ShowFontSelectorCommand { get; }

        public OptionsViewModel(Options options)
        {
            Options = options;
            // Colors, font styles, weights and numbers are values; the FontFamily is only ever
            // replaced by the setters, never changed in place, so the stored reference still holds
            // the old choice.
            _original = typeof(Options).GetProperties().ToDictionary(p => p, p => p.GetValue(options));

            OkCommand = new RelayCommand(() =>
            {
                try
                {
                    Options.Save(Options);
                }
                catch (Exception ex)
                {
                    ExceptionLogger.Logging(LogLevel.Error, ex, "options.xml");
                }
                MessengerInstance.Send(new SetAddingCommentDirection { IsTop = Options.IsAddingNewCommentTop });
                MessengerInstance.Send(new OptionsViewOkMessage());
            });
            CancelCommand = new RelayCommand(() =>
            {
                foreach (var value in _original)
                {
                    // Each SetValue goes through Set, so only properties that really changed
                    // notify the rows.
                    value.Key.SetValue(Options, value.Value);
                }
                MessengerInstance.Send(new OptionsViewCancelMessage());
            });
            ShowFontSelectorCommand = new RelayCommand(() => MessengerInstance.Send(new ShowFontSelectorViewOkMessage()));
        }
    }
}
