/*
 * Code-behind for a user control whose constructor only loads its markup through
 * InitializeComponent; it adds no behavior of its own.
 */
using System.Windows.Controls;
using Microsoft.TeamFoundation.VersionControl.Client;
using System.Windows;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Auto.Changelists {
    /// <summary>
    /// Interaction logic for AddAutoChangelistView.xaml
    /// </summary>
    public partial class AddAutoChangelistView : UserControl {
        public AddAutoChangelistView() {
            InitializeComponent();
        }
    }
}
