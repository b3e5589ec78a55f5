using System.Windows.Controls;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc.SelectMode
{
    /// <summary>
    /// Interaction logic for RtcSelectModeView.xaml: one command link per mode of the step,
    /// each showing one of the step's CommandLinkData.
    /// </summary>
    public partial class RtcSelectModeView : UserControl
    {
        public RtcSelectModeView()
        {
            InitializeComponent();
        }
    }
}
