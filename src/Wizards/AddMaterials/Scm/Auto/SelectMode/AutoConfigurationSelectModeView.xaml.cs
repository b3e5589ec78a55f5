using System.Windows.Controls;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Auto.SelectMode
{
    /// <summary>
    /// Interaction logic for AutoConfigurationSelectModeView.xaml: one command link per mode of the step,
    /// each showing one of the step's CommandLinkData.
    /// </summary>
    public partial class AutoConfigurationSelectModeView : UserControl
    {
        public AutoConfigurationSelectModeView()
        {
            InitializeComponent();
        }
    }
}
