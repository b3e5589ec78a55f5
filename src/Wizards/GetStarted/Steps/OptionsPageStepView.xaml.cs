using System.Windows.Controls;

namespace RalneRex.Collaborator.Wizards.GetStarted.Steps
{
    /// <summary>
    /// Interaction logic for OptionsPageStepView.xaml: hosts the options page control that the
    /// step puts in _optionsHost.
    /// </summary>
    public partial class OptionsPageStepView : UserControl
    {
        public OptionsPageStepView()
        {
            InitializeComponent();
        }
    }
}
