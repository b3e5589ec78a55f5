/*
 * Provides the shared update cycle for data and view models. A background worker runs Update on a
 * worker thread, and when it completes a dispatcher timer is restarted so the next PerformUpdate
 * fires two seconds later, which gives a repeating poll. Updates run only while the server can
 * connect and is logged in. Each update runs inside disposeLock, which Dispose also takes, so
 * disposal waits for a running update. Attached clients are counted so that a shared model stops
 * its timer when the last client detaches, and Dispose nulls the timer and worker, which
 * IsDisposed and PerformUpdate check.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Mvvm;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.SDK
{
  /// <summary>
  /// A common base class for all view models and data models
  /// </summary>
    public class BaseDataModel : BindableBase, IBaseDataModel, IDisposable
    {
        #region fields
        private IServer _server;
        private Api.Log.ILogger _log;
        private BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Created with the object and set to null by Dispose; IsDisposed is defined as this field
        /// being null.
        /// </summary>
        private DispatcherTimer _updateTimer = new DispatcherTimer();
        /// <summary>
        /// Seconds between the end of one update and the start of the next; StartTimer turns it
        /// into the timer interval.
        /// </summary>
        private int _updateIntervalInSec = 2;
        /// <summary>
        /// Counts BeginUpdate calls not yet matched by EndUpdate; IsUpdating reports whether it is
        /// above zero.
        /// </summary>
        private int _beginUpdateCount;
        /// <summary>
        /// Number of clients sharing this model through AttachClient; DetachClient stops the timer
        /// when it reaches zero.
        /// </summary>
        private int _attachedClientCount;

        /// <summary>
        /// Held for the whole of each background update and by Dispose, so the two never overlap.
        /// </summary>
        protected object disposeLock = new Object();
        #endregion

        #region constructors and destructor
        public BaseDataModel()
        {
            _server = Api.Server.Instance;
            _log = new Api.Log.Logger(GetType());            
            _backgroundWorker = new BackgroundWorker();
            // Runs on a worker thread. The outer lock and the Monitor.Enter inside BeginUpdate are
            // taken on the same thread, so the monitor is entered twice: EndUpdate releases one
            // level and leaving the lock block releases the other.
            _backgroundWorker.DoWork +=
                (o, args) =>
                {
                    // don't allow invalidating data model during update
                    lock (disposeLock)
                    {
                        if (BeginUpdate())
                        {
                            try
                            {
                                Update();
                            }
                            finally
                            {
                                EndUpdate();
                            }
                        }
                    }
                };
            // Restarts the poll after every run, whether or not BeginUpdate let the update go
            // ahead, so polling continues while the server is unavailable.
            _backgroundWorker.RunWorkerCompleted += (sender, e) =>
            {
                StartTimer();
            };                
        }

        protected bool IsMainThread
        {
            get
            {
                // True when the calling thread is the one owned by the WPF application's
                // dispatcher; ReviewDataModel uses this to decide whether to reuse its cached
                // data.
                return Application.Current.Dispatcher.Thread == Thread.CurrentThread;
            }
        }
        #endregion

        #region public functionality

        public void AttachClient()
        {
            Interlocked.Increment(ref _attachedClientCount);
        }

        public void DetachClient()
        {
            // Keeps the count from going below zero, so a detach without a matching attach leaves
            // it at zero. AttachClient does not restart the timer; only a completed update does.
            if (_attachedClientCount > 0)
            {
                Interlocked.Decrement(ref _attachedClientCount);
            }
            if (_attachedClientCount == 0)
            {
                StopTimer();
            }
        }

        /// <summary>
        /// This should be overriden by derived classes
        /// </summary>        
        public virtual void Invalidate()
        {
            // Stops any pending tick first so the forced update is not followed at once by a
            // timer-triggered one; PerformUpdate ignores the call if an update is already running.
            StopTimer();
            PerformUpdate();
        }

        public IServer Server
        {
            get
            {
                return _server;
            }
        }
        public ISessionInfo SessionInfo
        {
            get
            {
                return Server.SessionInfo;
            }
        }
        public ICommandExecutor CommandExecutor
        {
            get
            {
                return Server.CommandExecutor;
            }
        }

        public ILogger Log
        {
            get
            {
                return _log;
            }
        }

        public virtual bool IsUpdating
        {
            get
            {
                return _beginUpdateCount > 0;
            }
        }       

        public virtual bool IsDisposed
        {
            get
            {
                return _updateTimer == null;
            }
        }
        #endregion

        #region internal functionality

        public virtual void PerformUpdate()
        {
            // Skips the call when the object is disposed (the worker is null) or an update is
            // still running, so at most one update runs at a time per object.
            if ((_backgroundWorker == null) || _backgroundWorker.IsBusy)
            {
                return;
            }
            _backgroundWorker.RunWorkerAsync();
        }

        protected virtual bool CanBeginUpdate()
        {
            if (IsDisposed)
            {
                return false;
            }
            // Updates are skipped unless the server can connect and the user is logged in; derived
            // classes add their own conditions on top of this.
            if ((!_server.CanConnect) || (!_server.IsLoggedIn))
            {
                return false;
            }
            return true;
        }

        protected bool BeginUpdate()
        {
            if (CanBeginUpdate())
            { // not trying to update during update
                // (and don't allow disposing during update)
                Monitor.Enter(disposeLock);
                Interlocked.Increment(ref _beginUpdateCount);
                return true;
            }
            return false;
        }

        protected virtual void EndUpdate()
        {
            Interlocked.Decrement(ref _beginUpdateCount);
            if (_beginUpdateCount < 0)
            {
                // Clamps the count at zero so an EndUpdate without a matching BeginUpdate does not
                // offset later updates.
                _beginUpdateCount = 0;
            }
            // Releases the level entered in BeginUpdate; Monitor ownership is per thread, so this
            // must run on the thread that called BeginUpdate.
            Monitor.Exit(disposeLock);
        }

        /// <summary>
        /// Overridden by derived classes
        /// </summary>
        protected virtual void Update()
        {         
        }

        /// <summary>
        /// Called only from main thread
        /// </summary>
        private void StartTimer()
        {
            // A disposed model has no timer, so polling ends here after Dispose.
            if (!IsDisposed)
            {
                // Removing the handler before adding it keeps exactly one handler attached,
                // however many times the timer is restarted.
                _updateTimer.Tick -= OnUpdateTimerTick;
                _updateTimer.Tick += OnUpdateTimerTick;
                _updateTimer.Interval = new TimeSpan(0, 0, _updateIntervalInSec);
                _updateTimer.Start();
            }
        }

        private void OnUpdateTimerTick(object sender, EventArgs e)
        {
            // Stops the timer so it does not tick again while the update runs; RunWorkerCompleted
            // restarts it afterwards.
            StopTimer();
            PerformUpdate();
        }
        #endregion

        #region IDisposable implementation
        protected void StopTimer()
        {
            if (_updateTimer != null)
            {
                _updateTimer.Stop();
            }            
        }

        /// <summary>
        /// Hook for derived classes, called by Dispose inside disposeLock before the timer and
        /// worker are released.
        /// </summary>
        protected virtual void DoDispose()
        {
        }

        /// <summary>
        /// Must be called for all view models during shutdown
        /// </summary>
        public void Dispose()
        {

            // Waits up to 2000 ms for a running update to finish; if the lock is not obtained in
            // that time, nothing is released and the model stays undisposed.
            if (Monitor.TryEnter(disposeLock, 2000))
            {
                try
                {
                    DoDispose();
                    if (_updateTimer != null)
                    {
                        _updateTimer.Stop();
                        _updateTimer = null;
                    }
                    if (_backgroundWorker != null)
                    {
                        _backgroundWorker.Dispose();
                        _backgroundWorker = null;
                    }
                }
                finally
                {
                    Monitor.Exit(disposeLock);
                }
            }
        }
        #endregion
    }
}
