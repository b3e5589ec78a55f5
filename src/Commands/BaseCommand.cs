/*
 * Base for all commands: each instance gets a logger named after its concrete type, the default
 * Execute and ExecuteAsync report failure until overridden, and disposal follows the standard
 * pattern.
 */
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Log;
using System;
using System.Threading.Tasks;
namespace RalneRex.Collaborator.Commands
{
    public class BaseCommand : IDisposable
    {
        private ILogger _log;
        public ILogger Log { get { return _log; } }

        protected bool isDisposed;


        public BaseCommand()
        {
            _log = new Logger(GetType());
        }

        public virtual Task<bool> ExecuteAsync(IProgressMonitor progressMonitor) { return Task.FromResult(false); }

        public virtual bool Execute(IProgressMonitor progressMonitor)
        {
            return false;
        }

        /// <summary>
        /// Marks the command disposed and drops the logger only on explicit disposal, so Log
        /// returns null afterwards; repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                this.isDisposed = true;
                _log = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
