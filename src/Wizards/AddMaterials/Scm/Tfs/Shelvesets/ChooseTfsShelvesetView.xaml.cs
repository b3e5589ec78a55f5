using System.Windows.Controls;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.Shelvesets
{
    /// <summary>
    /// Interaction logic for ChooseTfsShelvesetView.xaml; the logic reads the selected rows of
    /// _shelvesetsTable.
    /// </summary>
    public partial class ChooseTfsShelvesetView : UserControl
    {
        public ChooseTfsShelvesetView()
        {
            InitializeComponent();
        }
    }
}
