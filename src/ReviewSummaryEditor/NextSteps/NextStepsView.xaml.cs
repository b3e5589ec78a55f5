using System;
using System.Windows.Controls;

namespace RalneRex.Collaborator.ReviewSummaryEditor.NextSteps
{
    /// <summary>
    /// Interaction logic for NextStepsView.xaml
    /// </summary>
    public partial class NextStepsView : UserControl, IDisposable
    {
        public NextStepsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the view model that was set as DataContext, tying its lifetime to the view.
        /// </summary>
        public void Dispose()
        {
            if (DataContext is IDisposable)
            {
                ((IDisposable)DataContext).Dispose();
            }
        }
    }
}
