using System;
using System.Windows.Controls;

namespace RalneRex.Collaborator.ReviewSummaryEditor.ChecklistCustomFields
{
    /// <summary>
    /// Interaction logic for ChecklistCustomFieldsView.xaml
    /// </summary>
    public partial class ChecklistCustomFieldsView : UserControl, IDisposable
    {
        public ChecklistCustomFieldsView()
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
