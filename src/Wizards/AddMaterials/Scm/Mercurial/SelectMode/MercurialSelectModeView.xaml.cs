using System.Windows.Controls;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial.SelectMode
{
    /// <summary>
    /// Interaction logic for MercurialSelectModeView.xaml: one command link per mode of the step,
    /// each showing one of the step's CommandLinkData.
    /// </summary>
    public partial class MercurialSelectModeView : UserControl
    {
        public MercurialSelectModeView()
        {
            InitializeComponent();
        }
    }
}
