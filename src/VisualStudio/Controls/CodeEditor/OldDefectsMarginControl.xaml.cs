/*
 * Only loads its XAML layout through InitializeComponent and adds no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Text.Differencing;
using Microsoft.VisualStudio.Text.Editor;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor
{
    /// <summary>
    /// Interaction logic for OldDefectsMarginControl.xaml
    /// </summary>
    public partial class OldDefectsMarginControl
    {                
        public OldDefectsMarginControl()
        {
            InitializeComponent();
        }        
    }
}
