using System.Windows.Controls;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc.Changesets
{
    /// <summary>
    /// Interaction logic for ChooseRtcChangesetView.xaml; the logic reads the selected rows of
    /// ChangesetsTable.
    /// </summary>
    public partial class ChooseRtcChangesetView : UserControl
    {
        public ChooseRtcChangesetView()
        {
            InitializeComponent();
        }
    }
}
