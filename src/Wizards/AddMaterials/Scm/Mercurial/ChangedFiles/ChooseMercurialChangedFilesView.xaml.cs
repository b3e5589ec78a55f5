using System.Windows.Controls;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial.ChangedFiles
{
    /// <summary>
    /// Interaction logic for ChooseMercurialChangedFilesView.xaml: the changed files are listed when the view is
    /// loaded and on Refresh; checked files are passed on by the step.
    /// </summary>
    public partial class ChooseMercurialChangedFilesView : UserControl
    {
        public ChooseMercurialChangedFilesView()
        {
            InitializeComponent();
        }
    }
}
