/*
 * Registers the wizard steps of the RTC add-materials flow and names the mode-selection step as
 * the place to begin. Moving between the steps goes by step IDs: each step's GetNextStepId returns
 * the ID of the next one, as the work item step does when it returns the local-files step.
 */
using System;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc.Changesets;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc.SelectMode;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc.Workitems;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc
{
    internal class RtcMaterialsProvider : BaseWizardStepProvider
    {
        public RtcMaterialsProvider(IWizardController wizardController, IWizardData wizardData)
            : base(wizardController, wizardData)
        {
        }

        public override void CreateSteps()
        {
            AddStep(new RtcSelectModeLogic());
            AddStep(new ChooseRtcWorkitemLogic());
            AddStep(new ChooseRtcChangesetLogic());
            AddStep(new AddLocalFilesLogic());
            AddStep(new ChooseReviewLogic());            
        }

        /// <summary>
        /// The wizard opens on the mode-selection step, found by its ID.
        /// </summary>
        protected override Guid StartStepId
        {
            get { return RtcSelectModeLogic.ID; }
        }

    }

}
