/*
 * Disposable wizard built from step providers and run by Execute, with shared data and a
 * controller.
 */
using System;

namespace RalneRex.Collaborator.SDK.Wizard
{
	public interface IWizard : IDisposable
	{
		void AddStepProvider( IWizardStepProvider stepProvider );
		bool Execute();
		Guid Id { get; }
		string Title { get; }
		IWizardData Data { get; set; }
		IWizardController Controller { get; }
	}
}
