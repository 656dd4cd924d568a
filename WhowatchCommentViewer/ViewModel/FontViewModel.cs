/*
 * Backs the font selector with lists of choices and four properties that read and write the
 * comment font settings of the shared Options. The constructor gets that Options by sending
 * GetOptionsMessage, which MainViewModel answers synchronously through the callback. A
 * MainViewModel must therefore be registered before a FontViewModel is made; otherwise _options
 * stays null and every property throws.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace WhowatchCommentViewer.ViewModel
{
    /// <summary>
    /// The font selector's choices, read from and written straight to the comment font options.
    /// </summary>
    public class FontViewModel : ViewModelBase
    {
        private Options _options;

        public FontViewModel()
        {
            MessengerInstance.Send(new GetOptionsMessage(options => _options = options));
        }

        /// <summary>
        /// Sorted by Source, the family name string.
        /// </summary>
        public List<FontFamily> FamilyList { get; } = Fonts.SystemFontFamilies.OrderBy(f => f.Source).ToList();
        public List<FontStyle> StyleList { get; } = new List<FontStyle> { FontStyles.Normal, FontStyles.Italic, FontStyles.Oblique };
        public List<FontWeight> WeightList { get; } = new List<FontWeight> { FontWeights.Thin, FontWeights.Light, FontWeights.Normal, FontWeights.Medium, FontWeights.Bold, FontWeights.Black };
        /// <summary>
        /// Range(8, 33) yields 33 sizes, from 8 through 40.
        /// </summary>
        public List<int> SizeList { get; } = Enumerable.Range(8, 33).ToList();

        public FontFamily FontFamily
        {
            get => _options.CommentFontFamily;
            // Writing to Options raises its own PropertyChanged for the comment rows;
            // RaisePropertyChanged here updates the selector's binding to this property.
            set { _options.CommentFontFamily = value; RaisePropertyChanged(); }
        }

        public FontStyle FontStyle
        {
            get => _options.CommentFontStyle;
            set { _options.CommentFontStyle = value; RaisePropertyChanged(); }
        }

        public FontWeight FontWeight
        {
            get => _options.CommentFontWeight;
            set { _options.CommentFontWeight = value; RaisePropertyChanged(); }
        }

        public int FontSize
        {
            get => _options.CommentFontSize;
            set { _options.CommentFontSize = value; RaisePropertyChanged(); }
        }
    }
}
