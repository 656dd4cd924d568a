/*
 * Defines message types for MVVM Light's messenger. Some carry a payload: a user view model to
 * show, options to edit, a callback that receives options, error text, or a direction flag. The
 * rest carry no data and act only as signals.
 */
using GalaSoft.MvvmLight.Messaging;
using System;

namespace WhowatchCommentViewer
{
    class MainViewCloseMessage : MessageBase
    {
      
    }

    class ShowUserMessage : MessageBase
    {
        public ViewModel.UserViewModel ViewModel { get; private set; }

        public ShowUserMessage(ViewModel.UserViewModel viewModel)
        {
            ViewModel = viewModel;
        }
    }

    class ShowOptionsMessage : MessageBase
    {
        public Options Options { get; private set; }

        public ShowOptionsMessage(Options options)
        {
            Options = options;
        }
    }

    class GetOptionsMessage : MessageBase
    {
        /// <summary>
        /// The receiver calls this callback to hand an Options instance back to the sender.
        /// </summary>
        public Action<Options> Callback { get; private set; }

        public GetOptionsMessage(Action<Options> callback)
        {
            Callback = callback;
        }
    }

    class OptionsViewOkMessage : MessageBase
    {

    }

    class OptionsViewCancelMessage : MessageBase
    {

    }

    /// <summary>
    /// Asks the options window to open the font selector.
    /// </summary>
    class ShowFontSelectorViewOkMessage : MessageBase
    {

    }

    class ShowErrorMessage : MessageBase
    {
        /// <summary>
        /// Unlike the constructor-set payloads above, these properties are set after construction
        /// and stay null until assigned.
        /// </summary>
        public string Message { get; set; }
        public string Caption { get; set; }
    }

    class SetAddingCommentDirection : MessageBase
    {
        /// <summary>
        /// There is no constructor, so this flag is false unless the sender sets it.
        /// </summary>
        public bool IsTop { get; set; }
    }
}
