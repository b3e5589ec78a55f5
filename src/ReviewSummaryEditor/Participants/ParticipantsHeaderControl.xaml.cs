/*
 * Header row for the participants list; its code-behind only loads the XAML layout.
 */
using System.Diagnostics.CodeAnalysis;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Participants
{
	public partial class ParticipantsHeaderControl : System.Windows.Controls.UserControl
	{

		public ParticipantsHeaderControl()
		{
			this.InitializeComponent();
		}
	}
}
