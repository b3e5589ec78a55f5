using System.Windows.Controls;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git.SelectMode
{
    /// <summary>
    /// Interaction logic for GitSelectModeView.xaml: one command link per mode of the step,
    /// each showing one of the step's CommandLinkData.
    /// </summary>
    public partial class GitSelectModeView : UserControl
    {
        public GitSelectModeView()
        {
            InitializeComponent();
        }
    }
}
