/*
 * Code-behind for a user control whose only logic is loading its XAML-defined content when the
 * control is constructed.
 */
using RalneRex.Collaborator.Api;
using System.Windows;
using System.Windows.Controls;

namespace RalneRex.Collaborator.ReviewSummaryEditor.NextSteps
{
    /// <summary>
    /// Interaction logic for ApprovedView.xaml
    /// </summary>
    public partial class ApprovedView : UserControl
    {
        public ApprovedView()
        {
            InitializeComponent();
        }
    }
}
