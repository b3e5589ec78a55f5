/*
 * Abstract base; OptionsWaiter calls Start on the UI thread after options are applied.
 */
using System.Windows;

namespace RalneRex.Collaborator.SDK.Wizard
{
	public abstract class WizardStarter
	{
		public abstract void Start();
	}
}
