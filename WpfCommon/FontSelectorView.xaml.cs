using System.Windows;

namespace pelreria.WpfCommon
{
    /// <summary>
    /// Picks a font family, style, weight and size. Its DataContext takes each choice at once; OK
    /// closes the window.
    /// </summary>
    public partial class FontSelectorView : Window
    {
        public FontSelectorView()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
