using System;
using System.Threading;
using Microsoft.VisualStudio.Shell;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    /// <summary>
    /// Options page that signals one of two events when the dialog closes: apply if OK was pressed
    /// since SetEvents, otherwise cancel. Both events are cleared after each close, so SetEvents
    /// must be called again before each wait.
    /// </summary>
    public class BaseWaitableOptionsPage : DialogPage
    {
        private bool _isApplied;
        private AutoResetEvent _applyEvent;
        private AutoResetEvent _cancelEvent;

        /// <summary>
        /// Assign blocking events for waiting user interactions inside the reference
        /// options dialog page
        /// </summary>
        /// <param name="applyEvent">Event for OK button during interaction with dialog</param>
        /// <param name="cancelEvent">Event for Cancel button during interaction with dialog</param>
        public void SetEvents(AutoResetEvent applyEvent, AutoResetEvent cancelEvent)
        {
            _applyEvent = applyEvent;
            _cancelEvent = cancelEvent;
            _isApplied = false;
        }

        /// <summary>
        /// Only records the apply; the signal waits for OnClosed, so waiters resume after the
        /// dialog is gone.
        /// </summary>
        protected override void OnApply(PageApplyEventArgs e)
        {
            _isApplied = true;
            base.OnApply(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (_isApplied)
            {
                if (_applyEvent != null)
                    _applyEvent.Set();
            }
            else if (_cancelEvent != null)
                _cancelEvent.Set();
            _isApplied = false;
            _applyEvent = null;
            _cancelEvent = null;
        }
    }
}
