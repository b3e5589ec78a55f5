/*
 * Renders one work item as a row with two parts: a background that follows the item's IsAlternate
 * flag, and a hyperlink labelled with ItemTitle that points at ItemUrl. Any change to WorkItem
 * rebuilds both through Update, and exceptions raised there are logged rather than thrown.
 * Clicking the link starts it with Process.Start only for absolute http or https addresses.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Navigation;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.ReviewSummaryEditor.WorkItems
{
    /// <summary>
    /// Interaction logic for WorkItemControl.xaml
    /// </summary>
    public partial class WorkItemControl : UserControl
    {
        public static readonly DependencyProperty WorkItemProperty =
            DependencyProperty.Register("WorkItem", typeof(WorkItem), typeof(WorkItemControl), new PropertyMetadata(null, WorkItemChanged));

        /// <summary>
        /// Resource dictionary that supplies GridAlternateBackgroundBrush for alternate rows.
        /// </summary>
        private const string COMMON_COLORS_BASE_URI = @"pack://application:,,,/CollaboratorVSExtension;component/Resources/ControlTemplates/CommonColors.xaml";

        public WorkItemControl()
        {
            InitializeComponent();
        }

        public WorkItem WorkItem
        {
            get { return (WorkItem)GetValue(WorkItemProperty); }
            set
            {
                SetValue(WorkItemProperty, value);
                WorkItemChanged(this, new DependencyPropertyChangedEventArgs(WorkItemProperty, value, value));
            }
        }

        private static void WorkItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ILogger log = new Logger(obj.GetType());
            var control = obj as WorkItemControl;
            try
            {
                control.Update();
            }
            catch (Exception exc)
            {
                log.LogException(exc);
            }
        }


        private void Update()
        {
            if (WorkItem.IsAlternate)
            {
                // A new dictionary is loaded on every update of an alternate row. If the key is
                // missing or its value is not a Brush, the background becomes null.
                var colorsDictionary = new ResourceDictionary();
                colorsDictionary.Source = new Uri(COMMON_COLORS_BASE_URI, UriKind.RelativeOrAbsolute);
                ControlBorder.Background = colorsDictionary["GridAlternateBackgroundBrush"] as Brush;
            }
            else
            {
                // Null clears any alternate brush left by an earlier update.
                ControlBorder.Background = null;
            }

            UpdateItemUrlCell();
        }


        private void UpdateItemUrlCell()
        {
            Hyperlink hyperLink = null;
            hyperLink = new Hyperlink(new Run(WorkItem.ItemTitle));
            // The Uri constructor throws for a relative or malformed ItemUrl. That exception
            // reaches WorkItemChanged and is logged, by which point the background has already
            // been updated and the previous link is still in place.
            hyperLink.NavigateUri = new Uri(WorkItem.ItemUrl);
            hyperLink.RequestNavigate += ItemUrl_RequestNavigate;

            // Clearing first leaves exactly one hyperlink in the cell after each update.
            ItemUrlTextBlock.Inlines.Clear();
            ItemUrlTextBlock.Inlines.Add(hyperLink);
        }


        private void ItemUrl_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            var uri = (sender as Hyperlink).NavigateUri;
            // Other schemes and relative URIs are ignored, so a click on them does nothing.
            if (IsWebUri(uri))
            {
                Process.Start(uri.ToString());
            }
        }


        private static bool IsWebUri(Uri uri)
        {
            return uri != null && uri.IsAbsoluteUri &&
                   (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
