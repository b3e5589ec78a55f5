using System.Windows.Controls;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.ChangedFiles
{
    /// <summary>
    /// Interaction logic for ChooseTfsChangedFilesView.xaml: the pending changes of the workspace
    /// under the chosen location, listed again on Refresh.
    /// </summary>
    public partial class ChooseTfsChangedFilesView : UserControl
    {
        public ChooseTfsChangedFilesView()
        {
            InitializeComponent();
        }
    }
}
