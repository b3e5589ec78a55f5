/*
 * Code-behind for a user control whose only logic is loading its XAML-defined content on
 * construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalneRex.Collaborator.ReviewSummaryEditor.NextSteps
{
    /// <summary>
    /// Interaction logic for WaitingView.xaml
    /// </summary>
    public partial class WaitingView : UserControl
    {
        public WaitingView()
        {
            InitializeComponent();
        }
    }
}
