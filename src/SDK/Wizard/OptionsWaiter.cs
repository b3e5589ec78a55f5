/*
 * Shows an options page of a given type and, once the user applies it, runs a wizard starter on
 * the UI thread. ConfigureAndRestart hands two fresh auto-reset events to the page and opens it.
 * It then blocks a background worker until the page signals apply or cancel.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using RalneRex.Collaborator.VisualStudio;
using RalneRex.Collaborator.VisualStudio.Options;

namespace RalneRex.Collaborator.SDK.Wizard
{
	public class OptionsWaiter
	{
		public OptionsWaiter(WizardStarter wizardStarter)
		{
			_wizardStarter = wizardStarter;
		}

		public void ConfigureAndRestart<T>() where T : BaseWaitableOptionsPage
		{
			_applyEvent = new AutoResetEvent(false);
			_cancelEvent = new AutoResetEvent(false);

			// The page must get the events before it is shown, because showing it is modal and
			// only the page signals them when it closes.
			CollaboratorPackage.Instance.GetDialogPage<T>().SetEvents(_applyEvent, _cancelEvent);
			CollaboratorPackage.Instance.ShowOptionPage(typeof(T));

			_backgroundWorker = new BackgroundWorker();
			_backgroundWorker.DoWork += (object o, DoWorkEventArgs args) =>
				{
					// WaitAny returns the signalled handle's array index, so 0 means apply, while
					// cancel simply ends the worker. An auto-reset event stays set until a wait
					// consumes it, so a signal sent while the page was still showing is not lost.
					if (WaitHandle.WaitAny(new WaitHandle[] { _applyEvent, _cancelEvent }) == 0)
					{
						if (_wizardStarter != null)
						{
							// The worker runs off the UI thread, so Start is queued to the
							// application dispatcher.
							Application.Current.Dispatcher.BeginInvoke((Action)(() =>
								{
									_wizardStarter.Start();
								}));
						}
					}
				};
			_backgroundWorker.RunWorkerAsync();
		}

		private AutoResetEvent _applyEvent;
		private AutoResetEvent _cancelEvent;
		private BackgroundWorker _backgroundWorker;
		private WizardStarter _wizardStarter;
	}
}
