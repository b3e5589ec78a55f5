/*
 * Code-behind for the Mercurial changelist entry view; it only loads the layout defined in XAML,
 * and ChooseMercurialChangelistLogic creates it as its step view.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial.Changelists
{
    /// <summary>
    /// Interaction logic for ChooseMercurialChangelistView.xaml
    /// </summary>
    public partial class ChooseMercurialChangelistView : UserControl
    {
        public ChooseMercurialChangelistView()
        {
            InitializeComponent();
        }
    }
}
