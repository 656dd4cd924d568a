/*
 * Wraps one whowatch Comment as a bindable row for the comment list. The constructor stores the
 * shared Options, starts loading the user icon through a static URL-keyed bitmap cache, and
 * formats the post time and the elapsed time since the live started. It also subscribes to
 * Options.PropertyChanged so that option edits are raised again under this class's property names.
 * Colour getters pick item, info or normal colours from Options by comment type and build a new
 * brush on each read, while font setters write back into Options. Message, its URL list and its
 * short summary come from the comment, the last two on first read.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using pelreria.MyCommon;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WhowatchLib;

namespace WhowatchCommentViewer.ViewModel
{
    public class CommentViewModel : ViewModelBase
    {
        private RelayCommand _commentCopyCommand;
        private RelayCommand _showUserInfoCommand;
        private RelayCommand _openUrlCommand;
        /// <summary>
        /// Static, so every instance shares one cache keyed by icon URL, and nothing in this class
        /// removes entries. A concurrent dictionary is used because GetThumbnail reaches it both on
        /// the calling thread and, after ConfigureAwait(false), on a pool thread.
        /// </summary>
        private static ConcurrentDictionary<string, BitmapImage> _imageCache = new ConcurrentDictionary<string, BitmapImage>();
        /// <summary>
        /// Used by the constructor when the user's icon_url is null or empty.
        /// </summary>
        private readonly string DefaultUserIconUrl = API.GetDefaultIconUrl;
        private readonly Comment _comment;
        /// <summary>
        /// Read on every getter call, so colour and font values always reflect the current
        /// settings.
        /// </summary>
        private readonly Options _currentOptions;
        private readonly Model.IDataProvider _dataProvider;
        private BitmapImage _thumbnail = null;
        private string _itemName = string.Empty;
        /// <summary>
        /// Null or empty means the summary has not been computed yet.
        /// </summary>
        private string _textSummary = null;
        /// <summary>
        /// Null until Urls is first read.
        /// </summary>
        private List<string> _urls = null;
        private string _postTime;
        private string _postElapsed;

        public ICommand CommentCopyCommand
        {
            get
            {
                // Created on first read and reused, so every binding gets the same command
                // instance.
                if (_commentCopyCommand == null)
                {
                    _commentCopyCommand = new RelayCommand(() =>
                    {
                        // Passing true asks the clipboard to keep the text after this application
                        // exits; the full Message, reply prefix included, is what gets copied.
                        Clipboard.SetDataObject(Message, true);
                    });
                }

                return _commentCopyCommand;
            }
        }

        public ICommand ShowUserInfoCommand
        {
            get
            {
                if (_showUserInfoCommand == null)
                {
                    this._showUserInfoCommand = new RelayCommand(ExecuteShowUserInfoCommand);
                }

                return this._showUserInfoCommand;
            }
        }

        private void ExecuteShowUserInfoCommand()
        {
            // Anonymized comments do nothing; otherwise the profile page built from user_path is
            // opened by the shell's default handler.
            if (!_comment.anonymized)
            {
                Process.Start(string.Format("https://whowatch.tv/#/profile/{0}", _comment.user.user_path));
            }
        }

        public ICommand OpenUrlCommand
        {
            get
            {
                if (_openUrlCommand == null)
                {
                    _openUrlCommand = new RelayCommand(() =>
                    {
                        // Only the first extracted URL is opened, and only if it parses as an
                        // absolute http or https URI; the can-execute delegate keeps the command
                        // disabled when Message holds no URL at all.
                        if (this.Urls.Count > 0 && IsWebUrl(this.Urls[0]))
                        {
                            Process.Start(this.Urls[0]);
                        }
                    }, () => ContainsUrl);
                }

                return _openUrlCommand;
            }
        }

        public SolidColorBrush Background
        {
            get
            {
                // A new brush is built on every read. BY_PLAYITEM takes the item colour, INFO the
                // info colour and anything else the normal colour, which is why all three
                // back-colour options raise Background in the constructor's handler.
                if (_comment.CommentType == CommentType.BY_PLAYITEM)
                {
                    return new SolidColorBrush(_currentOptions.ItemCommentBackColor);
                }
                else if (_comment.CommentType == MyCommentType.INFO)
                {
                    return new SolidColorBrush(_currentOptions.InfoCommentBackColor);
                }
                else
                {
                    return new SolidColorBrush(_currentOptions.CommentBackColor);
                }
            }
        }

        public SolidColorBrush Foreground
        {
            get
            {
                // Same three-way choice as Background, using the fore colours.
                if (_comment.CommentType == CommentType.BY_PLAYITEM)
                {
                    return new SolidColorBrush(_currentOptions.ItemCommentForeColor);
                }
                else if (_comment.CommentType == MyCommentType.INFO)
                {
                    return new SolidColorBrush(_currentOptions.InfoCommentForeColor);
                }
                else
                {
                    return new SolidColorBrush(_currentOptions.CommentForeColor);
                }
            }
        }

        public SolidColorBrush NameForeground
        {
            get
            {
                // A new brush per read; raised again when NameForeColor changes.
                return new SolidColorBrush(_currentOptions.NameForeColor);
            }
        }

        public System.Windows.Media.FontFamily CommentFontFamily
        {
            get
            {
                return _currentOptions.CommentFontFamily;
            }
            set
            {
                // The font setters write straight into the Options given to the constructor, so
                // every view model built with that same Options reads the new value; each setter
                // raises the change only for this instance.
                _currentOptions.CommentFontFamily = value;
                RaisePropertyChanged("CommentFontFamily");
            }
        }

        public FontStyle CommentFontStyle
        {
            get
            {
                return _currentOptions.CommentFontStyle;
            }
            set
            {
                _currentOptions.CommentFontStyle = value;
                RaisePropertyChanged("CommentFontStyle");
            }
        }

        public FontWeight CommentFontWeight
        {
            get
            {
                return _currentOptions.CommentFontWeight;
            }
            set
            {
                _currentOptions.CommentFontWeight = value;
                RaisePropertyChanged("CommentFontWeight");
            }
        }

        public int CommentFontSize
        {
            get
            {
                return _currentOptions.CommentFontSize;
            }
            set
            {
                _currentOptions.CommentFontSize = value;
                RaisePropertyChanged("CommentFontSize");
            }
        }

        public bool IsOutlineText
        {
            get { return _currentOptions.IsOutlineText; }
        }

        public bool IsEllipseThumbnail
        {
            get { return _currentOptions.IsEllipseThumbnail; }
        }

        public Thickness RowBorderThickness
        {
            // Only the bottom edge is set, giving the space between rows; e.g. LineMargin 3 yields
            // Thickness(0, 0, 0, 3).
            get { return new Thickness(0, 0, 0, _currentOptions.LineMargin); }
        }

        public int CommentOutlineTextThickness
        {
            get { return _currentOptions.CommentOutlineTextThickness; }
        }

        public SolidColorBrush CommentOutlineStrokeColor
        {
            get
            {
                // Item comments draw both the outline stroke and the fill in the item foreground
                // colour, so a change to that option raises both of these properties.
                if (_comment.CommentType == CommentType.BY_PLAYITEM)
                {
                    return new SolidColorBrush(_currentOptions.ItemCommentForeColor);
                }
                else
                {
                    return new SolidColorBrush(_currentOptions.CommentOutlineStrokeColor);
                }
            }
        }

        public SolidColorBrush CommentOutlineFillColor
        {
            get
            {
                if (_comment.CommentType == CommentType.BY_PLAYITEM)
                {
                    return new SolidColorBrush(_currentOptions.ItemCommentForeColor);
                }
                else
                {
                    return new SolidColorBrush(_currentOptions.CommentOutlineFillColor);
                }
            }
        }

        /// <summary>
        /// Loads the icon at url into Thumbnail. A cache hit is assigned at once; otherwise the
        /// bytes are downloaded on a pool thread and decoded. On a blank url, a failed download or
        /// a decode error, Thumbnail keeps its previous value (null for a new instance) and the
        /// exception, if any, is logged at Info level.
        /// </summary>
        protected async Task GetThumbnail(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) { return; }

            // ContainsKey and the indexer are separate steps, so two instances that miss the same
            // url at once both download it; GetOrAdd below keeps whichever bitmap is stored first,
            // while each instance shows its own.
            if (_imageCache.ContainsKey(url))
            {
                Thumbnail = _imageCache[url];
                return;
            }

            byte[] bytes = null;
            try
            {
                // Because of ConfigureAwait(false), everything after this await, including
                // building the bitmap and setting Thumbnail, may run on a pool thread rather than
                // the UI thread.
                bytes = await Task.Run(async () =>
                {
                    // CacheIfAvailable lets the request be served from the local HTTP cache when a
                    // cached copy exists.
                    using (var wc = new WebClient { CachePolicy = new RequestCachePolicy(RequestCacheLevel.CacheIfAvailable) })
                    {
                        wc.Headers[HttpRequestHeader.AcceptEncoding] = "gzip, deflate";
                        return await wc.DownloadDataTaskAsync(url);
                    }
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                ExceptionLogger.Logging(LogLevel.Info, ex);
            }

            // A failed download leaves bytes null, so the method ends here without touching
            // Thumbnail.
            if (bytes == null) return;
            var bitmap = new BitmapImage();
            try
            {
                bitmap.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the image no longer depends
                // on the MemoryStream afterwards.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = new MemoryStream(bytes) { Position = 0 };
                bitmap.EndInit();
                // Freezing makes the bitmap read-only and usable from threads other than the one
                // that built it; this is needed because it may be created on a pool thread and is
                // also shared through the static cache.
                bitmap.Freeze();

                Thumbnail = bitmap;
                _imageCache.GetOrAdd(url, bitmap);
            }
            catch (Exception ex)
            {
                ExceptionLogger.Logging(LogLevel.Info, ex);
            }
        }

        public BitmapImage Thumbnail
        {
            get
            {
                return _thumbnail;
            }
            // Set only by GetThumbnail; raising the change lets the row's image appear when a
            // download finishes after construction.
            protected set
            {
                _thumbnail = value;
                RaisePropertyChanged("Thumbnail");
            }
        }

        public string ScreenName
        {
            get
            {
                // E.g. name "Ann" with account_name "ann_1" gives "Ann (ann_1)".
                return string.Format("{0} ({1})", _comment.user.name, _comment.user.account_name);
            }
        }

        public string UserPath
        {
            get
            {
                return _comment.user.user_path;
            }
        }

        public string Name
        {
            get
            {
                return _comment.user.name;
            }
        }

        public string UserId
        {
            get
            {
                return _comment.user.id.ToString();
            }
        }

        public bool IsNotAnonymous
        {
            get
            {
                return !_comment.anonymized;
            }
        }

        public TextWrapping UserNameWrapping
        {
            get
            {
                if (_currentOptions.IsNameWrapping)
                {
                    return TextWrapping.Wrap;
                }
                else
                {
                    return TextWrapping.NoWrap;
                }
            }
        }

        public double ThumbnailWidth
        {
            get
            {
                return _currentOptions.UserThumbnailWidth;
            }
            // The setter raises nothing itself; bindings update only if Options raises
            // UserThumbnailWidth, which the constructor's handler maps to ThumbnailWidth.
            set
            {
                _currentOptions.UserThumbnailWidth = value;
            }
        }

        public string TextSummary
        {
            get
            {
                // Cached on first read; a summary that comes out empty is computed again on each
                // read.
                if (string.IsNullOrEmpty(_textSummary))
                {
                    _textSummary = GetTextSummary(Message);
                }

                return _textSummary;
            }
        }

        public List<string> Urls
        {
            get
            {
                // Extracted from Message once, on first read, then reused by ContainsUrl and
                // OpenUrlCommand.
                if (_urls == null)
                {
                    _urls = Tools.ExtractUrl(Message);
                }

                return _urls;
            }
        }

        public bool ContainsUrl
        {
            get
            {
                return this.Urls.Count > 0;
            }
        }

        public string Message
        {
            get
            {
                // With a reply, the text starts with it and a space; e.g. Reply "@ann" and message
                // "hi" give "@ann hi".
                if (string.IsNullOrEmpty(_comment.Reply))
                {
                    return _comment.message;
                }
                else
                {
                    return _comment.Reply + " " + _comment.message;
                }
            }
        }

        public string ItemName
        {
            get
            {
                return this._itemName;
            }
        }

        public string PostTime
        {
            get
            {
                return _postTime;
            }
        }
        public string PostElapsed
        {
            get
            {
                return _postElapsed;
            }
        }

        public bool IsVisible
        {
            get
            {
                // Constant true; this property never hides a comment.
                return true;
            }
        }

        /// <summary>
        /// With live null, PostTime and PostElapsed stay null. The thumbnail load is started but
        /// not awaited, so the constructor returns before any download finishes; on a cache hit
        /// Thumbnail is already set when it returns.
        /// </summary>
        public CommentViewModel(Options options, Model.IDataProvider dataProvider, Live live, Comment comment, string itemName)
        {
            this._currentOptions = options;
            this._dataProvider = dataProvider;
            this._comment = comment;
            this._itemName = itemName;

            string userIconUrl = string.IsNullOrEmpty(_comment.user.icon_url) ? this.DefaultUserIconUrl : _comment.user.icon_url;
            GetThumbnail(userIconUrl);

            if (live != null)
            {
                // Both timestamps are divided by 1000 before FromUnixTime, and the elapsed span is
                // their difference.
                var postTime = MyTime.FromUnixTime(_comment.posted_at / 1000);
                var liveStartTime = MyTime.FromUnixTime(live.started_at / 1000);
                _postTime = postTime.ToString("HH:mm:ss");
                var postElapsed = postTime - liveStartTime;
                // Hours are folded into minutes, so a span of 1 h 5 min 7 s becomes "65:07"; the
                // seconds always take two digits.
                int mm = postElapsed.Hours * 60 + postElapsed.Minutes;
                int ss = postElapsed.Seconds;
                // Only the seconds part is tested for a negative span; e.g. -65 s gives Minutes -1
                // and Seconds -5, so the sign is written once before both absolute values.
                if (postElapsed.Seconds < 0)
                {
                    _postElapsed = string.Format("-{0}:{1:00}", Math.Abs(mm), Math.Abs(ss));
                }
                else
                {
                    _postElapsed = string.Format("{0}:{1:00}", mm, ss);
                }
            }

            // Maps Options property names to this class's property names so bound rows refresh
            // when an option changes; names not listed fall to the default case and are ignored.
            // Nothing in this class removes the handler, so the Options instance keeps a reference
            // to this view model through it.
            _currentOptions.PropertyChanged += (s, e) =>
            {
                switch (e.PropertyName)
                {
                    case "CommentBackColor":
                        this.RaisePropertyChanged("Background");
                        break;
                    case "CommentForeColor":
                        this.RaisePropertyChanged("Foreground");
                        break;
                    case "NameForeColor":
                        this.RaisePropertyChanged("NameForeground");
                        break;
                    case "CommentFontFamily":
                        this.RaisePropertyChanged("CommentFontFamily");
                        break;
                    case "CommentFontStyle":
                        this.RaisePropertyChanged("CommentFontStyle");
                        break;
                    case "CommentFontWeight":
                        this.RaisePropertyChanged("CommentFontWeight");
                        break;
                    case "CommentFontSize":
                        this.RaisePropertyChanged("CommentFontSize");
                        break;
                    case "LineMargin":
                        this.RaisePropertyChanged("RowBorderThickness");
                        break;
                    case "IsOutlineText":
                        this.RaisePropertyChanged("IsOutlineText");
                        break;
                    case "IsEllipseThumbnail":
                        this.RaisePropertyChanged("IsEllipseThumbnail");
                        break;
                    case "CommentOutlineTextThickness":
                        this.RaisePropertyChanged("CommentOutlineTextThickness");
                        break;
                    case "CommentOutlineStrokeColor":
                        this.RaisePropertyChanged("CommentOutlineStrokeColor");
                        break;
                    case "CommentOutlineFillColor":
                        this.RaisePropertyChanged("CommentOutlineFillColor");
                        break;
                    // Item and info colour changes raise the same Background and Foreground as the
                    // normal colours, because one getter picks among them. Item comments also draw
                    // their outline in the item foreground colour.
                    case "ItemCommentBackColor":
                        this.RaisePropertyChanged("Background");
                        break;
                    case "ItemCommentForeColor":
                        this.RaisePropertyChanged("Foreground");
                        this.RaisePropertyChanged("CommentOutlineStrokeColor");
                        this.RaisePropertyChanged("CommentOutlineFillColor");
                        break;
                    case "InfoCommentBackColor":
                        this.RaisePropertyChanged("Background");
                        break;
                    case "InfoCommentForeColor":
                        this.RaisePropertyChanged("Foreground");
                        break;
                    case "IsNameWrapping":
                        this.RaisePropertyChanged("UserNameWrapping");
                        break;
                    case "UserThumbnailWidth":
                        this.RaisePropertyChanged("ThumbnailWidth");
                        break;
                    default:
                        break;
                }
            };
        }

        private static bool IsWebUrl(string url)
        {
            Uri uri;
            // True only for strings that parse as absolute URIs with the http or https scheme;
            // relative strings and other schemes return false.
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private string GetTextSummary(string text)
        {
            // Keeps at most 10 characters and marks a cut with "..."; e.g. "abcdefghijkl" (12
            // characters) gives "abcdefghij...", while a 10-character text is returned unchanged.
            if (text.Length <= 10)
            {
                return text;
            }
            else
            {
                return text.Substring(0, 10) + "...";
            }
        }
    }
}
