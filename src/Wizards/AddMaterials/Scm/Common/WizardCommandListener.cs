/*
 * Callback raised when a wizard command link is clicked, carrying an integer value.
 */
namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Common
{
	public interface WizardCommandListener
	{
		void OnCommandLinkClick(int value);
	}
}
