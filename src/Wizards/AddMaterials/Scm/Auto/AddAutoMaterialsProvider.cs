using System;
using RalneRex.Collaborator.SDK.Wizard;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Auto {
    /// <summary>
    /// The wizard which is used when adding materials with the auto configuration.
    /// </summary>
    class AddAutoMaterialsProvider : BaseWizardStepProvider {

        /// <summary>
        /// Provides the steps of our Wizard.
        /// </summary>
        public AddAutoMaterialsProvider(IWizardController wizardController, IWizardData wizardData) : base (wizardController, wizardData) { }

        /// <summary>
        ///  Set up the steps we'll use in this plugin.
        /// </summary>
        public override void CreateSteps() {
            // Order of AddStep calls sets the step order; the start step is chosen by StartStepId,
            // not by position.
            AddStep(new SelectMode.AutoConfigurationSelectModeLogic());
            AddStep(new ChangedFiles.AddAutoChangedFilesLogic());
            AddStep(new Changelists.AddAutoChangelistLogic());
            AddStep(new AddMaterials.Common.LocalFiles.AddLocalFilesLogic());
            AddStep(new AddMaterials.Common.ChooseReview.ChooseReviewLogic());
        }

        /// <summary>
        /// The step to open in.
        /// </summary>
        protected override Guid StartStepId {
            // Opens on the mode choice, which then routes to the changed files, changelist or
            // local files step.
            get { return SelectMode.AutoConfigurationSelectModeLogic.ID; }
        }

    }
}
