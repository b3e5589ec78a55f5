/*
 * Creates wizard steps, hands them out in turn and commits them; CommitStep is told which button
 * was pressed, and UpdateButtons refreshes button state.
 */
using System;

namespace RalneRex.Collaborator.SDK.Wizard
{
	public interface IWizardStepProvider : IDisposable
	{
		void CreateSteps();
		bool CommitStep( WIZARD_BUTTON pressedButton );
		bool HasNextStep();
		IWizardStep GetNextStep();
		void SetCurrentStep( IWizardStep step );
		void Cancel();
		bool Finish();
		void UpdateButtons();
	}
}
