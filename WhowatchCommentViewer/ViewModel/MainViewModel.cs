/*
 * Drives the main window. Connect reads a live id from the entered URL and then polls the data
 * provider every five seconds, passing the updated_at of the previous result (0 at first). Each
 * returned comment becomes a CommentViewModel row and a CommentData handed to every plugin. A
 * CancellationTokenSource per connection lets Disconnect, a new Connect or closing the window stop
 * the loop. The loop also ends when the live is finished or deleted, or on an exception, which is
 * logged and shown through ShowErrorMessage. Every plugin call goes through CallPlugin, so a
 * plugin that throws is only logged.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using pelreria.MyCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using WhowatchCommentViewer.Plugin;
using WhowatchLib;

namespace WhowatchCommentViewer.ViewModel
{
    /// <summary>
    /// The main window: connects to a live, polls its comments into rows and hands each comment to
    /// the plugins.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        private static readonly TimeSpan PollingInterval = TimeSpan.FromSeconds(5);
        private readonly Model.IDataProvider _dataProvider;
        private readonly Options _options;
        /// <summary>
        /// The order Comments is in now, kept apart from the option because the option changes live
        /// in the dialog while the rows are reversed only when the OK message arrives.
        /// </summary>
        private bool _rowsAddedTop;
        private string _liveUrl;
        private CommentViewModel _selectedComment;
        /// <summary>
        /// Token source of the running poll loop; null when not connected.
        /// </summary>
        private CancellationTokenSource _polling;

        public ObservableCollection<CommentViewModel> Comments { get; } = new ObservableCollection<CommentViewModel>();
        public List<PluginBase> Plugins { get; }

        public string LiveUrl
        {
            get => _liveUrl;
            set => Set(ref _liveUrl, value);
        }

        public CommentViewModel SelectedComment
        {
            get => _selectedComment;
            set => Set(ref _selectedComment, value);
        }

        public ICommand ConnectCommand { get; }
        public ICommand DisconnectCommand { get; }
        public ICommand ShowOptionsCommand { get; }
        public ICommand ShowUserCommand { get; }
        public ICommand ExitCommand { get; }
        public ICommand RunPluginCommand { get; }
        public ICommand ShowPluginSettingCommand { get; }

        public MainViewModel(Model.IDataProvider dataProvider, Options options, List<PluginBase> plugins)
        {
            _dataProvider = dataProvider;
            _options = options;
            _rowsAddedTop = options.IsAddingNewCommentTop;
            Plugins = plugins;

            ConnectCommand = new RelayCommand(Connect);
            DisconnectCommand = new RelayCommand(Disconnect);
            ShowOptionsCommand = new RelayCommand(() => MessengerInstance.Send(new ShowOptionsMessage(_options)));
            ShowUserCommand = new RelayCommand(() =>
            {
                // Rows of anonymous users open no user window.
                if (SelectedComment != null && SelectedComment.IsNotAnonymous)
                {
                    MessengerInstance.Send(new ShowUserMessage(new UserViewModel(SelectedComment, Comments)));
                }
            });
            ExitCommand = new RelayCommand(() => MessengerInstance.Send(new MainViewCloseMessage()));
            RunPluginCommand = new RelayCommand<PluginBase>(plugin => CallPlugin(plugin, p => p.Run()));
            ShowPluginSettingCommand = new RelayCommand<PluginBase>(plugin => CallPlugin(plugin, p => p.ShowSettingView()));

            // Answers FontViewModel's request synchronously with this instance's Options.
            MessengerInstance.Register<GetOptionsMessage>(this, m => m.Callback(_options));
            MessengerInstance.Register<SetAddingCommentDirection>(this, m =>
            {
                // Example: rows added at the bottom as A, B, C (newest last) become C, B, A, so
                // the newest is first and later rows are inserted at index 0.
                if (m.IsTop != _rowsAddedTop)
                {
                    var rows = Comments.Reverse().ToList();
                    Comments.Clear();
                    rows.ForEach(Comments.Add);
                    _rowsAddedTop = m.IsTop;
                }
            });
        }

        /// <summary>
        /// The main window has been shown.
        /// </summary>
        public void OnLoaded()
        {
            Plugins.ForEach(plugin => CallPlugin(plugin, p => p.OnLoaded()));
        }

        /// <summary>
        /// The main window is closing: polling ends and the plugins are told.
        /// </summary>
        public void OnClosing()
        {
            Disconnect();
            Plugins.ForEach(plugin => CallPlugin(plugin, p => p.OnClosing()));
        }

        private void Disconnect()
        {
            // Cancelling makes a pending Task.Delay, or the check after GetComments, throw
            // OperationCanceledException, which ends that loop without a message.
            _polling?.Cancel();
            _polling = null;
        }

        private async void Connect()
        {
            // Cancels any earlier loop; that loop stops at its next cancellation check.
            Disconnect();
            string liveId;
            try
            {
                liveId = Tools.ExtractLiveId(LiveUrl);
            }
            catch (InvalidLiveIdException ex)
            {
                ExceptionLogger.Logging(LogLevel.Info, ex, LiveUrl);
                ShowError("ライブのURLかIDを入力してください。");
                return;
            }

            // The local copy keeps this loop tied to its own token after Disconnect nulls the
            // field or a new Connect replaces it.
            var polling = _polling = new CancellationTokenSource();
            long lastUpdatedAt = 0;
            bool isInitial = true;
            try
            {
                while (true)
                {
                    var result = await _dataProvider.GetComments(liveId, lastUpdatedAt);
                    // GetComments takes no token, so a response that arrives after Disconnect is
                    // dropped here instead of being added.
                    polling.Token.ThrowIfCancellationRequested();
                    // On the first response the connect notice comes before any comment rows.
                    if (isInitial)
                    {
                        AddInfo(result.live, "接続しました: " + result.live.title);
                    }
                    foreach (var comment in result.comments)
                    {
                        // Awaited one at a time, so rows and plugin calls keep the order of the
                        // response; isInitial is true only for comments from the first response.
                        await AddComment(result.live, comment, isInitial);
                    }
                    // The next poll sends this value; the first one sent 0.
                    lastUpdatedAt = result.updated_at;
                    isInitial = false;
                    if (result.live.LiveStatus == LiveStatus.FINISHED || result.live.LiveStatus == LiveStatus.DELETED)
                    {
                        AddInfo(result.live, "配信が終了しました。");
                        return;
                    }
                    // The delay observes the token, so disconnecting during the wait ends the loop
                    // at once.
                    await Task.Delay(PollingInterval, polling.Token);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (LiveIdNotFoundException ex)
            {
                ExceptionLogger.Logging(LogLevel.Info, ex, liveId);
                ShowError("ライブが見つかりません: " + liveId);
            }
            catch (Exception ex)
            {
                // Any other exception from a poll or an item-name request ends polling after it is
                // logged and shown.
                ExceptionLogger.Logging(LogLevel.Error, ex, liveId);
                ShowError("コメントを取得できませんでした: " + ex.Message);
            }
        }

        private async Task AddComment(Live live, Comment comment, bool isInitial)
        {
            // A comment with an item pattern id costs one more request for the item's name; others
            // get an empty name.
            var itemName = comment.play_item_pattern_id.HasValue ? await _dataProvider.GetItemName(comment.play_item_pattern_id.Value) : string.Empty;
            var row = AddRow(live, comment, itemName);
            // The plugins get the row's Message rather than the raw comment text.
            var data = new CommentData(comment.user.name, comment.CommentType.ToString(), false, row.Message, isInitial);
            Plugins.ForEach(plugin => CallPlugin(plugin, p => p.OnCommentReceived(data)));
        }

        private void AddInfo(Live live, string message)
        {
            // Notices are built as anonymized Comments of type MyCommentType.INFO, posted now in
            // Unix milliseconds, so they go through the same CommentViewModel as real comments;
            // unlike comments, they are not passed to the plugins.
            var info = new Comment
            {
                CommentType = MyCommentType.INFO,
                message = message,
                anonymized = true,
                posted_at = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                user = new User { name = "INFO", account_name = "", user_path = "" },
            };
            AddRow(live, info, string.Empty);
        }

        private CommentViewModel AddRow(Live live, Comment comment, string itemName)
        {
            var row = new CommentViewModel(_options, _dataProvider, live, comment, itemName);
            // Inserting at index 0 keeps the newest row first.
            if (_rowsAddedTop)
            {
                Comments.Insert(0, row);
            }
            else
            {
                Comments.Add(row);
            }
            return row;
        }

        private void ShowError(string message)
        {
            MessengerInstance.Send(new ShowErrorMessage { Message = message, Caption = "WhowatchCommentViewer" });
        }

        /// <summary>
        /// A plugin's fault is logged and does not stop the viewer.
        /// </summary>
        private static void CallPlugin(PluginBase plugin, Action<PluginBase> call)
        {
            // This catch also lets OnLoaded, OnClosing and comment delivery go on to the remaining
            // plugins after one of them throws.
            try
            {
                call(plugin);
            }
            catch (Exception ex)
            {
                ExceptionLogger.Logging(LogLevel.Error, ex, "plugin");
            }
        }
    }
}
