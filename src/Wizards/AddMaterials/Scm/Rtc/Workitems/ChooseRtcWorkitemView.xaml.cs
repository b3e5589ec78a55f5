using System.Windows.Controls;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc.Workitems
{
    /// <summary>
    /// Interaction logic for ChooseRtcWorkitemView.xaml: the query chosen in the tree is run by
    /// Find, and the work item chosen in the list is the step's selection.
    /// </summary>
    public partial class ChooseRtcWorkitemView : UserControl
    {
        public ChooseRtcWorkitemView()
        {
            InitializeComponent();
        }
    }
}
