namespace WhowatchCommentViewer.ViewModel
{
    /// <summary>
    /// Declared in App.xaml's resources as "Locator"; App.OnStartup sets Main.
    /// </summary>
    public class ViewModelLocator
    {
        public MainViewModel Main { get; set; }

        /// <summary>
        /// A new FontViewModel on the current options each time the font selector opens.
        /// </summary>
        public FontViewModel Font => new FontViewModel();
    }
}
