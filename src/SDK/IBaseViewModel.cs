using System;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.SDK
{
	/// <summary>
	/// Base interface for several SDK's viewmodels.
	/// </summary>
	public interface IBaseViewModel : IBaseDataModel, IDisposable
	{
		/// <summary>
		/// The view model wraps a base data model and a shared lock object.
		/// </summary>
		IBaseDataModel BaseDataModel { get; set; }
		object LockedObject { get; set; }
	}
}
