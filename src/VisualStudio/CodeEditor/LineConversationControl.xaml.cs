/*
 * Code-behind for a WPF user control; its constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.VisualStudio.CodeEditor {
    /// <summary>
    /// Interaction logic for LineConversationControl.xaml
    /// </summary>
    public partial class LineConversationControl : UserControl {
        public LineConversationControl() {
            this.InitializeComponent();
        }
    }
}
