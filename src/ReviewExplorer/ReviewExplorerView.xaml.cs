/*
 * Hosts the review explorer view: when a hyperlink's navigate event fires it opens the link's
 * target URI in the default handler, and when the view is disposed it passes disposal on to its
 * data context.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace RalneRex.Collaborator.ReviewExplorer
{
    /// <summary>
    /// Interaction logic for ReviewExplorerView.xaml
    /// </summary>
    public partial class ReviewExplorerView : UserControl , IDisposable
    {
        public ReviewExplorerView()
        {
            InitializeComponent();
        }

        protected void AboutCollaboratorIntegration_RequestNavigate(object sender, RoutedEventArgs e)
        {
            if ((sender != null) && (sender is Hyperlink))
            {
                try
                {
                    // Any exception from launching the URI is caught and ignored, so a bad link or
                    // a missing handler leaves the view as it was.
                    Process.Start((sender as Hyperlink).NavigateUri.ToString());
                }
                catch
                {
                }
            }
        }

        public void Dispose()
        {
            // Disposal is passed on only when the current DataContext implements IDisposable;
            // otherwise Dispose does nothing.
            if(DataContext is IDisposable)
            ((IDisposable)DataContext).Dispose();
        }
    }
}
