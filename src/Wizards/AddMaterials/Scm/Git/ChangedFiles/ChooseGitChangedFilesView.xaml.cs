using System.Windows.Controls;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git.ChangedFiles
{
    /// <summary>
    /// Interaction logic for ChooseGitChangedFilesView.xaml: the changed files are listed when the view is
    /// loaded and on Refresh; checked files are passed on by the step.
    /// </summary>
    public partial class ChooseGitChangedFilesView : UserControl
    {
        public ChooseGitChangedFilesView()
        {
            InitializeComponent();
        }
    }
}
