/*
 * Disposable data shared across a wizard's steps; it exposes a logger.
 */
using System;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.SDK.Wizard
{
	public interface IWizardData : IDisposable
	{	
		ILogger Log { get; }
	}
}
