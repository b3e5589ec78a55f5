/*
 * Drives a modal step-by-step wizard window built from ordered step providers, each supplying its
 * own steps. Execute finds the first step and shows the WizardView bound to this object. When the
 * dialog closes, it finishes or cancels every provider. Next, Back and Finish first let the
 * current provider commit or veto the move. Forward moves walk the providers in order and record
 * each shown step with its provider index in a history list, which Back pops to return to earlier
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Mvvm;

namespace RalneRex.Collaborator.SDK.Wizard
{
	class WizardViewModel : BindableBase, IWizard, IDisposable, IWizardController
	{
		public WizardViewModel(string title, Guid id)
		{
			_wizardTitle = title;
			_id = id;
		}

		private List<IWizardStepProvider> _stepProviders = new List<IWizardStepProvider>();
		/// <summary>
		/// -1 means no provider is selected yet; HasNextStep moves it to 0, and GetNextStep never
		/// moves it past the last provider.
		/// </summary>
		private int _currentStepProviderIdx = -1;

		private WizardView _wizardView;
		private string _wizardTitle;
		private string _titleToDisplay;
		private string _stepCaption;
		private IWizardData _wizardData;
		private Guid _id;

		/// <summary>
		/// Each step shown by a forward move, oldest first; the last entry is the step on screen.
		/// </summary>
		private List<StepHistoryEntry> _stepHistory = new List<StepHistoryEntry>();

		private bool _isNextVisible;
		private bool _isFinishVisible;
		private bool _isNextEnabled;
		private bool _isFinishEnabled;
		private bool _isBackEnabled;
		private bool _isNextDefault;
		private bool _isFinishDefault;

		/// <summary>
		/// Null before the wizard starts (index -1) or when the index is out of range, so callers
		/// that dereference it need a step already shown.
		/// </summary>
		private IWizardStepProvider CurrentStepProvider
		{
			get
			{
				if ((_currentStepProviderIdx < 0) || (_currentStepProviderIdx >= _stepProviders.Count))
				{
					return null;
				}

				return _stepProviders[_currentStepProviderIdx];
			}
		}

		private void ClearHistory()
		{
			_stepHistory.Clear();
		}

		private void ClearStepProviders()
		{
			foreach(IWizardStepProvider stepProvider in _stepProviders)
			{
				stepProvider.Dispose();
			}
			_stepProviders.Clear();
		}

		/// <summary>
		/// Also sets the index to 0 on its first call, which GetNextStep depends on because it does
		/// nothing at -1. It scans only from the current provider onward and does not move the
		/// index. For example, with P0 exhausted and P1 holding steps at index 0, it returns true
		/// while the index stays 0.
		/// </summary>
		private bool HasNextStep()
		{
			if (_stepProviders.Count == 0)
			{
				return false;
			}

			if (_currentStepProviderIdx == -1)
			{
				_currentStepProviderIdx = 0;
			}

			for (int stepProviderCount = _currentStepProviderIdx; stepProviderCount < _stepProviders.Count; stepProviderCount++)
			{
				if (_stepProviders[stepProviderCount].HasNextStep())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Takes the next step from the current provider or, once that one is exhausted, from the
		/// next provider that has steps, and logs it in the history. When all are exhausted it
		/// stays on the last provider and returns null.
		/// </summary>
		private IWizardStep GetNextStep()
		{
			while ((_currentStepProviderIdx >= 0) && (_currentStepProviderIdx < _stepProviders.Count))
			{
				IWizardStepProvider stepProvider = _stepProviders[_currentStepProviderIdx];

				if (stepProvider.HasNextStep())
				{
					IWizardStep step = stepProvider.GetNextStep();
					StepHistoryEntry newHistoryEntry = new StepHistoryEntry();
					newHistoryEntry.ProviderIdx = _currentStepProviderIdx;
					newHistoryEntry.Step = step;
					this._stepHistory.Add(newHistoryEntry);
					return step;
				}

				if ((_currentStepProviderIdx + 1) < _stepProviders.Count)
				{
					_currentStepProviderIdx++;
				}
				else
				{
					break;
				}
			}

			return null;
		}

		/// <summary>
		/// More than one entry is needed because the last entry is the step currently shown.
		/// </summary>
		private bool HasPreviousStep()
		{
			return _stepHistory.Count > 1;
		}

		/// <summary>
		/// Must only be called when HasPreviousStep is true. It drops the current step and returns
		/// the one before it; when that step belongs to an earlier provider, the current provider's
		/// step is cleared before switching. For example, history (0,A),(1,B) at index 1 becomes
		/// (0,A), provider 1 gets a null step, the index becomes 0 and A is returned.
		/// </summary>
		private IWizardStep GetPreviousStep()
		{
			_stepHistory.RemoveAt(_stepHistory.Count - 1);
			StepHistoryEntry previousHistoryEntry = _stepHistory[_stepHistory.Count - 1];

			int providerIdx = previousHistoryEntry.ProviderIdx;

			if (providerIdx < _currentStepProviderIdx)
			{
				this.CurrentStepProvider.SetCurrentStep(null);
			}

			_currentStepProviderIdx = providerIdx;

			return previousHistoryEntry.Step;
		}

		/// <summary>
		/// Sets default button states from the step's position and then lets the provider adjust
		/// them through UpdateButtons. Only afterwards does it pick the default button from the
		/// adjusted values and put the step's content in the window.
		/// </summary>
		private void DisplayStep(IWizardStep step)
		{
			this.CurrentStepProvider.SetCurrentStep(step);
			this.Title = step.Caption;
			this.StepCaption = step.Description;

			this.IsNextVisible = this.HasNextStep();
			this.IsNextEnabled = this.IsNextVisible;
			this.IsBackEnabled = this.HasPreviousStep();
			this.IsFinishVisible = true;
			this.IsFinishEnabled = true;

			this.CurrentStepProvider.UpdateButtons();
			if (this.IsNextVisible && this.IsNextEnabled)
			{
				this.IsNextDefault = true;
			}
			else if (this.IsFinishVisible && this.IsFinishEnabled)
			{
				this.IsFinishDefault = true;
			}
			_wizardView.SetContent(step.Content);
		}
		
		/// <summary>
		/// Stops at the first provider whose Finish returns false, so later providers are not
		/// finished and the wizard reports failure.
		/// </summary>
		private bool FinishWizard()
		{
			foreach (IWizardStepProvider stepProvider in _stepProviders)
			{
				if (!stepProvider.Finish())
				{
					return false;
				}
			}
			return true;
		}

		private void CancelWizard()
		{
			foreach (IWizardStepProvider stepProvider in _stepProviders)
			{
				stepProvider.Cancel();
			}
		}

		#region implementation of IDisposable

		/// <summary>
		/// Disposes every provider and the wizard data, so this object owns them once they are
		/// added or assigned.
		/// </summary>
		public void Dispose()
		{
			this.ClearHistory();
			this.ClearStepProviders();

			if (_wizardData != null)
			{
				_wizardData.Dispose();
				_wizardData = null;
			}
		}

		#endregion

		#region implementation of IWizard

		/// <summary>
		/// Steps are created as soon as a provider is added, and providers are visited in the order
		/// they were added.
		/// </summary>
		public void AddStepProvider(IWizardStepProvider stepProvider)
		{
			_stepProviders.Add(stepProvider);
			stepProvider.CreateSteps();
		}

		/// <summary>
		/// Returns false without opening a window when no provider has a step. Otherwise it returns
		/// true only if the dialog was accepted and every provider finished.
		/// </summary>
		public bool Execute()
		{
			// find first step
			IWizardStep firstStep = null;
			if (HasNextStep())
			{
				firstStep = GetNextStep();
			}
			if (firstStep == null)
			{
				return false;
			}

			// get GUI window ready
			_wizardView = new WizardView();
			_wizardView.DataContext = this;
			_wizardView.Owner = Application.Current.MainWindow;
			// display first step in the window
			DisplayStep(firstStep);

			// wait for window to close
			bool wizardResult = _wizardView.ShowDialog() ?? false;

			// perform action based on window result
			if (wizardResult)
			{
				wizardResult = FinishWizard();
			}
			else
			{
				CancelWizard();
			}

			return wizardResult;
		}

		public Guid Id
		{
			get
			{
				return _id;
			}
		}

		public string Title
		{
			get
			{
				return _titleToDisplay;
			}
			set
			{
				this.SetProperty(ref this._titleToDisplay, value);
			}
		}
		public IWizardData Data
		{
			get
			{
				return _wizardData;
			}
			set
			{
				_wizardData = value;
			}
		}
		public IWizardController Controller
		{
			get
			{
				return this;
			}
		}

		public void Back() 
		{
			OnBackButtonClick();
		}

		public void Next()
		{
			OnNextButtonClick();
		}
		
		public void Finish()
		{
			OnFinishButtonClick();
		}
		
		public void Cancel()
		{
			OnCancelButtonClick();
		}

		public Window GetWindow()
		{
			return _wizardView;
		}

		#endregion

		#region IWizardController implementation

		public bool IsNextVisible
		{
			get
			{
				return this._isNextVisible;
			}
			set
			{
				this.SetProperty(ref this._isNextVisible, value);
			}
		}
		public bool IsFinishVisible
		{
			get
			{
				return this._isFinishVisible;
			}
			set
			{
				this.SetProperty(ref this._isFinishVisible, value);
			}
		}
		public bool IsBackEnabled
		{
			get
			{
				return this._isBackEnabled;
			}
			set
			{
				this.SetProperty(ref this._isBackEnabled, value);
			}
		}
		public bool IsNextEnabled
		{
			get
			{
				return this._isNextEnabled;
			}
			set
			{
				this.SetProperty(ref this._isNextEnabled, value);
			}
		}
		public bool IsFinishEnabled
		{
			get
			{
				return this._isFinishEnabled;
			}
			set
			{
				this.SetProperty(ref this._isFinishEnabled, value);
			}
		}

		/// <summary>
		/// The current provider can refuse the move by returning false from CommitStep, which
		/// leaves the step on screen.
		/// </summary>
		public void OnBackButtonClick()
		{
			if (!CurrentStepProvider.CommitStep(WIZARD_BUTTON.BACK))
			{
				return;
			}

			IWizardStep step = GetPreviousStep();
			if (step != null)
			{
				this.DisplayStep(step);
			}

		}

		/// <summary>
		/// When no step follows, this goes on to the Finish path, which asks the provider to commit
		/// again with FINISH.
		/// </summary>
		public void OnNextButtonClick()
		{
			if (!CurrentStepProvider.CommitStep(WIZARD_BUTTON.NEXT))
			{
				return;
			}

			IWizardStep nextStep = GetNextStep();
			if (nextStep != null)
			{
				this.DisplayStep(nextStep);
			}
			else
			{
				// this is required because most custom wizards don't have FINISH button
				OnFinishButtonClick();
			}
		}

		public void OnFinishButtonClick()
		{
			if (!CurrentStepProvider.CommitStep(WIZARD_BUTTON.FINISH))
			{
				return;
			}

			// Setting DialogResult closes the modal window, so ShowDialog in Execute returns true.
			_wizardView.DialogResult = true;
		}

		public void OnCancelButtonClick()
		{
			// Cancelling skips CommitStep, so providers cannot veto it; Execute then calls Cancel
			// on every provider.
			_wizardView.DialogResult = false;
		}

		public string StepCaption
		{
			get
			{
				return _stepCaption;
			}
			set
			{
				this.SetProperty(ref this._stepCaption, value);
			}
		}

		public bool IsNextDefault
		{
			get
			{
				return this._isNextDefault;
			}
			set
			{
				this.SetProperty(ref this._isNextDefault, value);
			}
		}

		public bool IsFinishDefault
		{
			get
			{
				return this._isFinishDefault;
			}
			set
			{
				this.SetProperty(ref this._isFinishDefault, value);
			}
		}

		#endregion

	}

	/// <summary>
	/// Pairs a shown step with the index of the provider that supplied it, so Back can restore
	/// both.
	/// </summary>
	class StepHistoryEntry
	{
		public IWizardStep Step { get; set; }
		public int ProviderIdx { get; set; }
	}
}
