/*
 * Wizard buttons passed to CommitStep: NONE is 0, and CANCEL, BACK, NEXT and FINISH are 1 to 4.
 */
using System.Windows;

namespace RalneRex.Collaborator.SDK.Wizard
{
	public enum WIZARD_BUTTON
	{
		NONE = 0,
		CANCEL,
		BACK,
		NEXT,
		FINISH
	}
}
