/*
 * Code-behind for the overview view. Disposing it disposes its data context when that object
 * implements IDisposable, and does nothing otherwise.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace RalneRex.Collaborator.ReviewSummaryEditor
{
    /// <summary>
    /// Interaction logic for ReviewOverviewView.xaml
    /// </summary>
    public partial class ReviewOverviewView : IDisposable
    {
        public ReviewOverviewView()
        {
            InitializeComponent();
        }

        #region IDisposable Members

        /// <summary>
        /// DataContext stays assigned after it has been disposed.
        /// </summary>
        public void Dispose()
        {
            if (DataContext is IDisposable)
            {
                ((IDisposable)DataContext).Dispose();
            }
        }

        #endregion
    }
}
