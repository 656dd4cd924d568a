/*
 * Holds the viewer's display settings as observable properties with defaults, and reads and writes
 * them as options.xml in the settings folder. Save writes one element per public property, named
 * after it, holding the invariant string from that property type's TypeDescriptor converter. Load
 * walks the file's elements, finds the property with the element's name and converts the text
 * back. Because both sides work by reflection, any public property added here is saved and loaded
 * with no further code, and its type needs a converter that turns the value into an invariant
 * string and back.
 */
using GalaSoft.MvvmLight;
using pelreria.MyCommon;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;

namespace WhowatchCommentViewer
{
    /// <summary>
    /// The viewer's settings. Each property raises PropertyChanged under its own name, which the
    /// comment rows listen to. Every property is saved to options.xml as text through its type's
    /// converter.
    /// </summary>
    public class Options : ObservableObject
    {
        public const string PluginDirName = "plugins";
        /// <summary>
        /// Both folder names are relative, so File and Path calls resolve them against the
        /// process's current directory, not the program folder.
        /// </summary>
        public const string PluginDirRelativePath = PluginDirName;
        public const string SettingsDirRelativePath = "settings";
        private const string SettingsFileName = "options.xml";

        private Color _commentBackColor = Colors.White;
        private Color _commentForeColor = Colors.Black;
        private Color _nameForeColor = Colors.DimGray;
        private Color _itemCommentBackColor = Color.FromRgb(0xff, 0xe8, 0xc0);
        private Color _itemCommentForeColor = Colors.Black;
        private Color _infoCommentBackColor = Color.FromRgb(0xe8, 0xf0, 0xff);
        private Color _infoCommentForeColor = Colors.Black;
        private Color _commentOutlineStrokeColor = Colors.Black;
        private Color _commentOutlineFillColor = Colors.White;
        private FontFamily _commentFontFamily = new FontFamily("Meiryo");
        private FontStyle _commentFontStyle = FontStyles.Normal;
        private FontWeight _commentFontWeight = FontWeights.Normal;
        private int _commentFontSize = 14;
        private int _lineMargin = 1;
        private int _commentOutlineTextThickness = 1;
        private bool _isOutlineText = false;
        private bool _isEllipseThumbnail = true;
        private bool _isNameWrapping = false;
        private double _userThumbnailWidth = 40;
        private bool _isAddingNewCommentTop = false;

        /// <summary>
        /// Set stores the value and raises PropertyChanged under the property's name only when the
        /// value differs, so assigning an equal value notifies no row.
        /// </summary>
        public Color CommentBackColor { get => _commentBackColor; set => Set(ref _commentBackColor, value); }
        public Color CommentForeColor { get => _commentForeColor; set => Set(ref _commentForeColor, value); }
        public Color NameForeColor { get => _nameForeColor; set => Set(ref _nameForeColor, value); }
        public Color ItemCommentBackColor { get => _itemCommentBackColor; set => Set(ref _itemCommentBackColor, value); }
        public Color ItemCommentForeColor { get => _itemCommentForeColor; set => Set(ref _itemCommentForeColor, value); }
        public Color InfoCommentBackColor { get => _infoCommentBackColor; set => Set(ref _infoCommentBackColor, value); }
        public Color InfoCommentForeColor { get => _infoCommentForeColor; set => Set(ref _infoCommentForeColor, value); }
        public Color CommentOutlineStrokeColor { get => _commentOutlineStrokeColor; set => Set(ref _commentOutlineStrokeColor, value); }
        public Color CommentOutlineFillColor { get => _commentOutlineFillColor; set => Set(ref _commentOutlineFillColor, value); }
        public FontFamily CommentFontFamily { get => _commentFontFamily; set => Set(ref _commentFontFamily, value); }
        public FontStyle CommentFontStyle { get => _commentFontStyle; set => Set(ref _commentFontStyle, value); }
        public FontWeight CommentFontWeight { get => _commentFontWeight; set => Set(ref _commentFontWeight, value); }
        public int CommentFontSize { get => _commentFontSize; set => Set(ref _commentFontSize, value); }
        public int LineMargin { get => _lineMargin; set => Set(ref _lineMargin, value); }
        public int CommentOutlineTextThickness { get => _commentOutlineTextThickness; set => Set(ref _commentOutlineTextThickness, value); }
        public bool IsOutlineText { get => _isOutlineText; set => Set(ref _isOutlineText, value); }
        public bool IsEllipseThumbnail { get => _isEllipseThumbnail; set => Set(ref _isEllipseThumbnail, value); }
        public bool IsNameWrapping { get => _isNameWrapping; set => Set(ref _isNameWrapping, value); }
        public double UserThumbnailWidth { get => _userThumbnailWidth; set => Set(ref _userThumbnailWidth, value); }
        public bool IsAddingNewCommentTop { get => _isAddingNewCommentTop; set => Set(ref _isAddingNewCommentTop, value); }

        /// <summary>
        /// Relative as well: with a current directory of C:\app it resolves to
        /// C:\app\settings\options.xml.
        /// </summary>
        private static string FilePath => Path.Combine(SettingsDirRelativePath, SettingsFileName);

        /// <summary>
        /// Reads options.xml; a missing or unreadable file gives the defaults.
        /// </summary>
        public static Options Load()
        {
            // The field initializers above supply the defaults for any property the file does not
            // name.
            var options = new Options();
            if (!File.Exists(FilePath))
            {
                return options;
            }
            try
            {
                // XElement.Load throws on malformed XML, which falls to the catch below.
                foreach (var element in XElement.Load(FilePath).Elements())
                {
                    // The lookup is case-sensitive and covers public properties only; an element
                    // with no matching property gives null and is skipped by the ?. below.
                    var property = typeof(Options).GetProperty(element.Name.LocalName);
                    // Example: <CommentFontSize>14</CommentFontSize> goes through Int32Converter
                    // to 14. Text the converter cannot read, such as "abc", throws and ends the
                    // whole load.
                    property?.SetValue(options, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(element.Value));
                }
                return options;
            }
            catch (Exception ex)
            {
                ExceptionLogger.Logging(LogLevel.Info, ex, "options.xml");
                // A fresh Options, not the partly filled one, so a file that fails halfway yields
                // all defaults rather than a mix.
                return new Options();
            }
        }

        public static void Save(Options options)
        {
            // Elements come out in GetProperties order, and Load does not depend on that order.
            // XElement.Save throws when the settings folder does not exist; OptionsViewModel
            // catches and logs that.
            new XElement("Options", typeof(Options).GetProperties().Select(p =>
                new XElement(p.Name, TypeDescriptor.GetConverter(p.PropertyType).ConvertToInvariantString(p.GetValue(options)))))
                .Save(FilePath);
        }
    }
}
