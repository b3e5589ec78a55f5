/*
 * Drives navigation across a set of wizard steps. Subclasses build the steps in CreateSteps
 * through AddStep and name the first one with StartStepId. The controller then calls
 * HasNextStep/GetNextStep, SetCurrentStep, CommitStep, Finish or Cancel. The current step id is
 * the only navigation state, and setting it pushes that step's Next/Finish visibility to the
 * controller. Each step picks its own successor, and disabled successors are skipped. Validation,
 * finishing, cancelling and button updates ask every step, not just the current one.
 */
using System;
using System.Collections.Generic;

namespace RalneRex.Collaborator.SDK.Wizard
{
    abstract class BaseWizardStepProvider : IWizardStepProvider
    {
        #region Constructors
        public BaseWizardStepProvider(IWizardController wizardController, IWizardData wizardData)
        {
            this.WizardController = wizardController;
            this.WizardData = wizardData;
        }
        #endregion

        #region Implementation Details
        private void ClearSteps()
        {
            foreach (var step in _steps)
            {
                // Each step is disposed before the list is emptied; this is called from Dispose.
                step.Dispose();
            }
            _steps.Clear();
        }

        protected void AddStep(IWizardStep step)
        {
            // Controller and data are assigned before Initialize so Initialize can use them. The
            // order of adding is the order every loop visits the steps.
            step.WizardController = this.WizardController;
            step.WizardData = this.WizardData;
            _steps.Add(step);
            step.Initialize();
        }

        protected bool IsStepEnabled(Guid id)
        {
            IWizardStep step = GetStep(id);
            // An unknown id, including Guid.Empty, counts as not enabled.
            return (step != null) && step.IsEnabled();
        }

        protected IWizardStep GetStep(Guid id)
        {
            // Linear search; with duplicate ids the first added wins, and no match gives null.
            foreach (var step in _steps)
            {
                if (step.Id == id)
                {
                    return step;
                }
            }
            return null;
        }

        protected Guid SelectNextStepId()
        {            
            // Walks successors from the current step. Example with A→B→C where B is disabled: from
            // A the next is B, which is not enabled, so the loop repeats from B, gets C, and
            // returns C, since it is enabled. The chain ends with Guid.Empty when it reaches Empty
            // or an id no step claims.
            Guid nextStepId = this.CurrentStepId;
            while (nextStepId != Guid.Empty)
            {
                bool matched = false;
                foreach (var step in _steps)
                {
                    if (step.IsStepId(nextStepId))
                    {
                        matched = true;
                        nextStepId = step.GetNextStepId(nextStepId);
                        if (!IsStepEnabled(nextStepId))
                        {
                            // this step isn't enabled, go and get next.
                            break;
                        }
                        return nextStepId;
                    }
                }
                if (!matched)
                {
                    return Guid.Empty;
                }
            }
            return Guid.Empty;
        }

        abstract protected Guid StartStepId { get;  }

        protected Guid CurrentStepId
        {
            get
            {
                return _currentStepId;
            }
            set
            {
                // Stored even when no step has this id. Button visibility is only updated when a
                // step is found.
                _currentStepId = value;
                IWizardStep step = GetStep(value);
                if (step != null)
                {
                    WizardController.IsNextVisible = step.IsNextVisible(value);
                    WizardController.IsFinishVisible = step.IsFinishVisible(value);
                }
            }
        }

        protected IWizardController WizardController { get; private set; }

        protected IWizardData WizardData { get; private set; }

        #endregion

        #region IWizardStepProvider
        public abstract void CreateSteps();
        #endregion

        #region IDisposable
        public void Dispose()
        {
            ClearSteps();
        }

        #endregion

        #region IWizardController
        public virtual bool CommitStep(WIZARD_BUTTON pressedButton)
        {
            // Other buttons commit without validation. Next and Finish need every step's
            // IsDataValid to return true.
            if (pressedButton != WIZARD_BUTTON.NEXT &&
                pressedButton != WIZARD_BUTTON.FINISH)
            {
                return true;
            }

            foreach (var step in _steps)
            {
                if (!step.IsDataValid(CurrentStepId))
                {
                    return false;
                }
            }
            return true;
        }

        public virtual bool HasNextStep()
        {
            // Before the first step, the only question is whether a start step is defined.
            if (CurrentStepId == Guid.Empty)
            {
                return (StartStepId != Guid.Empty);
            }
            return (SelectNextStepId() != Guid.Empty);
        }

        public virtual IWizardStep GetNextStep()
        {
            if (HasNextStep())
            {
                if (CurrentStepId == Guid.Empty)
                {
                    // Assigning CurrentStepId here already updates Next/Finish visibility for the
                    // chosen step.
                    CurrentStepId = StartStepId;
                }
                else
                {
                    CurrentStepId = SelectNextStepId();
                }
                return GetStep(CurrentStepId);
            }
            return null;
        }

        public virtual void SetCurrentStep(IWizardStep step)
        {
            if (step == null)
            {
                // Null resets to "not started", so the next GetNextStep returns the start step
                // again.
                CurrentStepId = Guid.Empty;
            }
            else
            {
                CurrentStepId = step.Id;
                step.Activate();
            }
        }

        public virtual void Cancel()
        {
            foreach (var step in _steps)
            {
                step.Cancel();
            }
        }

        public virtual bool Finish()
        {
            foreach (var step in _steps)
            {
                // The first step that fails stops the loop, and Cancel is run on all steps,
                // including those that already finished.
                if (!step.Finish(CurrentStepId))
                {
                    Cancel();
                    return false;
                }
            }
            return true;
        }

        public virtual void UpdateButtons()
        {
            foreach (var step in _steps)
            {
                // Only ever hides buttons: any single step answering false wins. Showing them
                // again happens only through the CurrentStepId setter.
                if (!step.IsNextVisible(CurrentStepId))
                {
                    WizardController.IsNextVisible = false;
                }
                if (!step.IsFinishVisible(CurrentStepId))
                {
                    WizardController.IsFinishVisible = false;
                }
            }
        }

        #endregion

        #region Data members
        List<IWizardStep> _steps = new List<IWizardStep>();
        /// <summary>
        /// Guid.Empty means no step has been entered yet.
        /// </summary>
        Guid _currentStepId = Guid.Empty;
        #endregion
    }
}
