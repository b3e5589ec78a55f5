using System.Windows.Controls;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.SelectMode
{
    /// <summary>
    /// Interaction logic for TfsSelectModeView.xaml: one command link per mode of the step,
    /// each showing one of the step's CommandLinkData.
    /// </summary>
    public partial class TfsSelectModeView : UserControl
    {
        public TfsSelectModeView()
        {
            InitializeComponent();
        }
    }
}
