/*
 * Per-step behaviour that the wizard calls: activation, setup, validation, choice of the next step
 * and button visibility, each keyed by the current step's Guid, plus handlers for cancel and
 * finish.
 */
using System;
using RalneRex.Collaborator.SDK.Wizard;

namespace RalneRex.Collaborator.SDK.Wizard
{
	public interface IWizardStepLogic : IDisposable
	{
		void Activate();

		void Initialize();

		bool IsEnabled();

		bool IsStepId( Guid stepId );

		bool IsDataValid( Guid currentStepId );

		Guid GetNextStepId( Guid currentStepId );

		bool IsNextVisible( Guid currentStepId );

		bool IsFinishVisible( Guid currentStepId );

		void Cancel();

		bool Finish( Guid currentStepId );

		IWizardData WizardData { get; set; }
		IWizardController WizardController { get; set; }
	}
}
