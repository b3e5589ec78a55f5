/*
 * Builds the Mercurial add-materials wizard. CreateSteps registers five step objects with the base
 * provider through AddStep, and StartStepId points the wizard at the mode-selection step, which is
 * one of the registered steps.
 */
using System;

using RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial.ChangedFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial.Changelists;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial.SelectMode;
using RalneRex.Collaborator.SDK.Wizard;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial
{
	class MercurialMaterialsProvider : BaseWizardStepProvider
	{
	    #region  Constructors and Destructors

		public MercurialMaterialsProvider(IWizardController wizardController, IWizardData wizardData)
			: base(wizardController, wizardData)
		{
		}
	    #endregion

        #region  Properties

        /// <summary>
        /// The wizard opens on the mode-selection step; the steps that follow it are chosen by each
        /// step's GetNextStepId and not by this property.
        /// </summary>
        protected override Guid StartStepId
		{ 
            get { return MercurialSelectModeLogic.ID; } 
        }

        #endregion

        #region  Public Methods and Operators

		/// <summary>
		/// The user's path between these steps comes from their GetNextStepId results, so the mode
		/// step can route straight to changed files, changelists or local files. Each of those
		/// targets has to be registered here.
		/// </summary>
		public override void CreateSteps()
		{
			AddStep(new MercurialSelectModeLogic());
			AddStep(new ChooseMercurialChangedFilesLogic());
			AddStep(new ChooseMercurialChangelistLogic());
			AddStep(new AddLocalFilesLogic());
			AddStep(new ChooseReviewLogic());
		}

	    #endregion
	}
}
