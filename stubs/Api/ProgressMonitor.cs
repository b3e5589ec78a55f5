// Stand-in for the review server client library's progress monitor (RalneRex.Collaborator.Api):
// it shows no window; it keeps the texts it is given and the cancellation request.
using System.Diagnostics;
using System.Threading;

namespace RalneRex.Collaborator.Api
{
    public interface IProgressMonitor
    {
        string WaitMessage { get; set; }

        string ProgressText { get; set; }

        string StatusBarText { get; set; }

        /// <summary>
        /// True once cancellation was requested through CancellationTokenSource.
        /// </summary>
        bool HasCanceled { get; }

        CancellationTokenSource CancellationTokenSource { get; }

        void Show();

        void Hide();
    }

    public class ProgressMonitor : IProgressMonitor
    {
        private readonly string _title;
        private readonly bool _canCancel;
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private string _progressText;
        private string _statusBarText;

        public ProgressMonitor(string title, bool canCancel = false)
        {
            _title = title;
            _canCancel = canCancel;
        }

        public string WaitMessage { get; set; }

        public string ProgressText
        {
            get { return _progressText; }
            set
            {
                _progressText = value;
                Trace.WriteLine(string.Format("{0}: {1}", _title, value));
            }
        }

        public string StatusBarText
        {
            get { return _statusBarText; }
            set
            {
                _statusBarText = value;
                Trace.WriteLine(string.Format("{0}: {1}", _title, value));
            }
        }

        public bool HasCanceled
        {
            get { return _cancellationTokenSource.IsCancellationRequested; }
        }

        public CancellationTokenSource CancellationTokenSource
        {
            get { return _cancellationTokenSource; }
        }

        public void Show()
        {
            Trace.WriteLine(string.Format("{0}: {1}{2}", _title, WaitMessage, _canCancel ? " (can be cancelled)" : string.Empty));
        }

        public void Hide()
        {
            Trace.WriteLine(string.Format("{0}: done", _title));
        }
    }
}
