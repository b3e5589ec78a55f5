/*
 * WizardStepData is a plain struct holding a step's ID, its owning wizard's ID and its display
 * texts. IWizardStep joins the same texts with step logic and WPF content.
 */
using System;
using System.Windows;
using RalneRex.Collaborator.SDK.Wizard;

namespace RalneRex.Collaborator.SDK.Wizard
{
	public struct WizardStepData
	{
		public Guid Id;
		public Guid WizardId;
		public string Caption;
		public string Description;
		public string HelpUrl;
	}

	public interface IWizardStep : IWizardStepLogic, IDisposable
	{
		Guid Id { get; }
		string Caption { get; }
		string Description { get; }
		string HelpUrl { get; }
		UIElement Content { get; }
	}
}
