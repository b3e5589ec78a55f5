/*
 * Navigation commands and button state for a wizard window; five flags control the visibility and
 * enabling of the Next, Finish and Back buttons.
 */
using System.Windows;

namespace RalneRex.Collaborator.SDK.Wizard
{
	public interface IWizardController
	{
		void Back();
		void Next();
		void Finish();
		void Cancel();

		Window GetWindow();

		bool IsNextVisible { get; set; }
		bool IsFinishVisible { get; set; }
		bool IsBackEnabled { get; set; }
		bool IsNextEnabled { get; set; }
		bool IsFinishEnabled { get; set; }
	}
}
