/*
 * Builds the TFS branch of the add materials wizard: the mode choice, then changesets, shelvesets
 * or changed files, then local files and the review choice. The changeset step is made first
 * because the shelveset step borrows its server connection.
 */
using System;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.ChangedFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.Changesets;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.SelectMode;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.Shelvesets;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs
{
    /// <summary>
    /// Registers the TFS wizard steps; the mode step routes to changesets, shelvesets, changed
    /// files or local files.
    /// </summary>
    internal class TfsMaterialsProvider : BaseWizardStepProvider
    {
        public TfsMaterialsProvider(IWizardController wizardController, IWizardData wizardData)
            : base(wizardController, wizardData)
        {
        }

        public override void CreateSteps()
        {
            AddStep(new TfsSelectModeLogic());
            // Held in a variable so the same instance both joins the wizard and is handed to the
            // shelveset step.
            var changesetStep = new ChooseTfsChangesetLogic();
            AddStep(changesetStep);
            AddStep(new ChooseTfsShelvesetLogic(changesetStep));
            AddStep(new ChooseTfsChangedFilesLogic());
            AddStep(new AddLocalFilesLogic());
            AddStep(new ChooseReviewLogic());
        }

        /// <summary>
        /// Every run of this provider begins at the mode choice.
        /// </summary>
        protected override Guid StartStepId
        {
            get { return TfsSelectModeLogic.ID; }
        }
    }
}
