using System.Windows.Controls;

namespace RalneRex.Collaborator.SDK.Controls
{
    /// <summary>
    /// A command link button; its DataContext is the CommandLinkData it shows.
    /// </summary>
    public partial class CommandLink : UserControl
    {
        public CommandLink()
        {
            InitializeComponent();
        }
    }
}
