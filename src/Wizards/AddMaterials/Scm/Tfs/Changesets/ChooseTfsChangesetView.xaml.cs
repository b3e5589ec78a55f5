/*
 * Code-behind that loads the changeset chooser's XAML. ChooseTfsChangesetLogic reads this view's
 * table to find the selected rows.
 */
#region Using

using System.Windows.Controls;

#endregion

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.Changesets
{
    /// <summary>
    /// Interaction logic for ChooseTfsChangesetView.xaml
    /// </summary>
    public partial class ChooseTfsChangesetView : UserControl
    {
        public ChooseTfsChangesetView()
        {
            InitializeComponent();            
        }
    }
}
