/*
 * Builds the Git add-materials wizard by registering its five steps and naming the mode selection
 * step as the first one shown; each step picks its successor through its own GetNextStepId.
 */
using System;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git.ChangedFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git.Changelists;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git.SelectMode;
using RalneRex.Collaborator.SDK.Wizard;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git
{
    internal class GitMaterialsProvider : BaseWizardStepProvider
    {
        #region ctors

        public GitMaterialsProvider(IWizardController wizardController, IWizardData wizardData)
            : base(wizardController, wizardData) { }

        #endregion

        #region Overrides

        public override void CreateSteps()
        {
            AddStep(new GitSelectModeLogic());
            AddStep(new ChooseGitChangedFilesLogic());
            AddStep(new ChooseGitChangelistLogic());
            AddStep(new AddLocalFilesLogic());
            AddStep(new ChooseReviewLogic());
        }

        #region Overrides

        /// <summary>
        /// The wizard opens on the mode selection step, whose command links lead to the changed
        /// files, changelists or local files steps.
        /// </summary>
        protected override Guid StartStepId
        {
            get { return GitSelectModeLogic.ID; }
        }
        #endregion


        #endregion
    }
}
