/*
 * Code-behind whose constructor only loads the control's markup through InitializeComponent; it
 * adds no behavior of its own.
 */
using System.Windows.Controls;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git.Changelists {
    /// <summary>
    /// Interaction logic for ChooseGitChangelistView.xaml
    /// </summary>
    public partial class ChooseGitChangelistView : UserControl {

        public ChooseGitChangelistView()
        {
            InitializeComponent();
        }
    }
}
