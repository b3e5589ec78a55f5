/*
 * Code-behind for the view that AddLocalFilesLogic.CreateStepView returns; the constructor only
 * loads the layout defined in the matching XAML through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Microsoft.Expression.Interactivity.Core;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles
{
    /// <summary>
    /// Interaction logic for AddLocalFilesView.xaml
    /// </summary>
    public partial class AddLocalFilesView : UserControl
    {
        #region Constructors 

        public AddLocalFilesView()
        {
            InitializeComponent();
        }

        #endregion Constructors  
    }
}
