/*
 * Code-behind for the view that AddAutoChangedFilesLogic.CreateStepView returns; its constructor
 * only loads the layout defined in the matching XAML through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Microsoft.Expression.Interactivity.Core;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Auto.ChangedFiles
{
    /// <summary>
    /// Interaction logic for AddAutoChangedFilesView.xaml
    /// </summary>
    public partial class AddAutoChangedFilesView : UserControl
    {
        #region Constructors 

        public AddAutoChangedFilesView()
        {
            InitializeComponent();
        }

        #endregion Constructors  
    }
}
