/*
 * Greeting view for the welcome step, with only the generated initialization behind it.
 */
using System.Windows.Controls;

namespace RalneRex.Collaborator.Wizards.GetStarted.Steps
{
    /// <summary>
    /// Interaction logic for WelcomeToCollabStepView.xaml.
    /// </summary>
    public partial class WelcomeToCollabStepView : UserControl
    {
        public WelcomeToCollabStepView()
        {
            InitializeComponent();
        }
    }
}
