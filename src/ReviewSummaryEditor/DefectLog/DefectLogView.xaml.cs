using System;
using System.Windows.Controls;

namespace RalneRex.Collaborator.ReviewSummaryEditor.DefectLog
{
    /// <summary>
    /// Interaction logic for DefectLogView.xaml
    /// </summary>
    public partial class DefectLogView : UserControl, IDisposable
    {
        public DefectLogView()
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
