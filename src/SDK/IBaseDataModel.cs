/*
 * Disposable model base that attaches and detaches a client and can be invalidated; it exposes
 * server, session, command executor, logger, updating and disposed state.
 */
using System;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.SDK
{

	public interface IBaseDataModel : IDisposable
	{
		void AttachClient();

		void DetachClient();

		void Invalidate();

		IServer Server { get; }
		ISessionInfo SessionInfo { get; }
		ICommandExecutor CommandExecutor { get; }
		ILogger Log { get; }
		bool IsUpdating { get; }
		bool IsDisposed { get; }
	}
}
