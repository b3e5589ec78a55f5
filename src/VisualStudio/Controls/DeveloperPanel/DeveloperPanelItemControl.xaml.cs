/*
 * Shows one developer-panel row as a WPF user control. Setting Item, by binding or through the
 * property, runs Update. Update copies the item's three counts into the count controls and shades
 * alternate rows with a brush read once from a shared colour dictionary. It also replaces the file
 * text with a hyperlink. Clicking that link opens the file in the solution by path, review id and
 * file id, and no address is followed.
 */
namespace RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Navigation;

    using RalneRex.Collaborator.Api.Log;
    using RalneRex.Collaborator.VisualStudio.Controls.CodeEditor;
    using RalneRex.Collaborator.VisualStudio.Utils;

    /// <summary>
    /// Interaction logic for DeveloperPanelItemControl.xaml
    /// </summary>
    public partial class DeveloperPanelItemControl : UserControl
    {
        private const string COMMON_COLORS_BASE_URI = "pack://application:,,,/CollaboratorVSExtension;component/Resources/ControlTemplates/CommonColors.xaml";

        public string FileName { get; protected set; }
        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register("Item", typeof(DeveloperItem), typeof(DeveloperPanelItemControl),
                                                                                               new PropertyMetadata(null, OnItemChanged));
        private Brush _oddBrush;
        private ILogger _log;

        public DeveloperPanelItemControl()
        {
            InitializeComponent();
            _log = new Logger(typeof(DeveloperPanelItemControl));
            ResourceDictionary themeColors = new ResourceDictionary { Source = new Uri(COMMON_COLORS_BASE_URI, UriKind.RelativeOrAbsolute) };
            // The as cast leaves _oddBrush null when the key is missing or not a Brush, so odd
            // rows then get no background.
            _oddBrush = themeColors["GridAlternateBackgroundBrush"] as Brush;
        }

        public DeveloperItem Item
        {
            get
            {
                return (DeveloperItem)GetValue(ItemProperty);
            }

            set
            {
                SetValue(ItemProperty, value);
                // Bindings set the property without this setter and rely on the registered
                // callback. This explicit call also runs Update when the same item is reassigned,
                // which the callback skips. When the value does change, Update runs twice.
                OnItemChanged(this, new DependencyPropertyChangedEventArgs(ItemProperty, value, value));
            }
        }

        private static void OnItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as DeveloperPanelItemControl).Update();
        }

        /// <summary>
        /// Expects Item to be non-null; every field it reads comes from Item.
        /// </summary>
        protected void Update()
        {
            FileName = Item.FileName;
            _border.Background = Item.Odd ? _oddBrush : null;
            _openedDefectControl.Count = Item.OpenedDefectsCount;
            _fixedDefectControl.Count = Item.FixedDefectsCount;
            _commentControl.Count = Item.CommentsCount;

            // A Hyperlink raises RequestNavigate only when NavigateUri is set; the handler opens
            // the file instead of the address.
            Hyperlink link = new Hyperlink(new Run(Item.LinkText));
            link.RequestNavigate += FileName_RequestNavigate;
            link.NavigateUri = new Uri("http://www.ralnerex.com");
            // Clearing first drops the previous item's link, so only one link and its handler stay
            // in the text block.
            _fileNameText.Inlines.Clear();
            _fileNameText.Inlines.Add(link);
        }

        private void FileName_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Marking the event handled keeps any navigation host from following the link's
            // address; only the solution file is opened.
            e.Handled = true;
            VSNavigatorHelper.NavigateSolutionFile(Item.FullFilePath, Item.ReviewId, Item.FileId);
        }
    }
}
