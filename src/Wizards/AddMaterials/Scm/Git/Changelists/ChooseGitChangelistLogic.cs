/*
 * Drives the wizard step where the user types Git commit IDs to add to a review. AddChangelistId
 * parses dialog input into the deduplicated Changelists collection, and RemoveChangelistId drops
 * the selected entry. When the step is validated, IsDataValid clears the shared
 * GitMaterialsData.ChangelistsList. If the Verify Commit IDs option is on, it then runs
 * VerifyCommits against the repository path copied in Initialize, and finally copies the entries
 * across. From here the wizard always moves on to the local files step.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SCM.Git;
using RalneRex.Collaborator.VisualStudio.Options;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.SDK.Wizard;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git.Changelists
{
    internal class ChooseGitChangelistLogic : BaseAddMaterialsStep
    {
        #region ctors

        private static string c_msg_addChangelistDialogTitle = "Add Changelists to Review";
        private static string c_msg_addChangelistDialogTextLabel = "Enter some changlist IDs:";
        /// <summary>
        /// The {0} placeholder is filled with the short list built by GetFailedCommentsString.
        /// </summary>
        private static string c_msg_incorrectCommitsQuestion = "The following commits were not found in the repository and would not be uploaded to the review: " + 
            Environment.NewLine + " {0} " + Environment.NewLine + Environment.NewLine + "Do you want to continue?" +
            Environment.NewLine + "To suppress this verification, disable the 'Verify Commit IDs' option of your Git configuration.";

        public ChooseGitChangelistLogic() :
            base(new WizardStepData()
        {
            Caption = Resources.c_step_caption_add_git_changelists,
            Description = Resources.c_step_description_add_git_changelists,
            HelpUrl = String.Empty,
            Id = ID,
            WizardId = Guid.Empty
        })
        {
            _log = new Logger(GetType());
        }

        #endregion
        #region Non-Public methods and properties

        /// <summary>
        /// Identifies this step; GitSelectModeLogic returns it to route here, and it is passed as
        /// the step data's Id.
        /// </summary>
        public static Guid ID = new Guid("4273E95B-8C66-4BF4-9163-781771210C19");

        ILogger _log = null;
        #endregion ///Non-Public methods and properties

        #region Overrides

        public override void Initialize()
        {
            // VerifyCommits runs git against this path, so it has to be set before the step is
            // validated.
            LocalRepositoryPath = ScmWizardData.LocalRepositoryPath;
        }

        public string LocalRepositoryPath { get; set; }

        private ObservableCollection<string> _changelists = new ObservableCollection<string>();

        public ObservableCollection<string> Changelists
        {
            get { return _changelists; }
            set { _changelists = value; }
        }

        public string SelectedChangelist { get; set; }

        protected Window ParentWindow
        {
            // Falls back to the application main window when the step has no wizard controller, so
            // dialogs still get an owner.
            get => WizardController == null ? Application.Current.MainWindow : WizardController.GetWindow();
        }

        /// <summary>
        /// Adds the changelist.
        /// </summary>
        public void AddChangelistId()
        {
            string changelistsList;
            if (DialogHelper.ShowEditTextDialog(c_msg_addChangelistDialogTitle, c_msg_addChangelistDialogTextLabel, string.Empty, out changelistsList, ParentWindow))
            {
                if (string.IsNullOrWhiteSpace(changelistsList))
                    return;

                // IDs may be separated by newlines, spaces, commas or semicolons; doubled
                // separators produce no empty IDs.
                string[] changelistNumberStrings = changelistsList.Split(new char[] { '\n', '\r', ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < changelistNumberStrings.Length; i++)
                {
                    string string_id = changelistNumberStrings[i];

                    // Compares, ignoring case under the current culture, against entries already
                    // in the collection, including ones added earlier in this loop. For input
                    // "abc1, ABC1;def2" only "abc1" and "def2" are added, keeping the first
                    // spelling.
                    if (!Changelists.Any(ci => string_id.Equals(ci, StringComparison.CurrentCultureIgnoreCase)))
                        Changelists.Add(string_id);
                }
            }
        }

        /// <summary>
        /// Removes the changelist.
        /// </summary>
        public void RemoveChangelistId()
        {
            if (SelectedChangelist == null)
                return;

            // Remove uses the collection's default string equality, so it deletes the first entry
            // with exactly the selected text.
            Changelists.Remove(SelectedChangelist);
        }

        #endregion

        #region IWizardStepLogic Overrides

        protected override System.Windows.FrameworkElement CreateStepView()
        {
            return new ChooseGitChangelistView();
        }

        public override Guid GetNextStepId(Guid currentStepId)
        {
            // Only the local files step follows this one; any other step ID yields Guid.Empty.
            return !IsStepId(currentStepId) ?
                Guid.Empty :
                AddLocalFilesLogic.ID;
        }

        public override bool IsFinishVisible(Guid currentStepId)
        {
            // Finish is hidden while IsStepId accepts the current ID; otherwise the base class
            // decides.
            return !IsStepId(currentStepId) && base.IsFinishVisible(currentStepId);
        }

        private string GetFailedCommentsString(List<string> comments)
        {
            const int maxCommentsToAdd = 5; //don't want to make a very long string
            // Caps the list at five IDs. With seven failed IDs a to g the result is "a b c d
            // e...", with three it is "a b c", and with none it is empty.
            var commentsNumber = Math.Min(comments.Count, maxCommentsToAdd);

            var failedIdsString = string.Empty;

            for (var i = 0; i < commentsNumber; ++i)
            {
                failedIdsString += comments[i] + " ";
            }

            failedIdsString = failedIdsString.Trim();

            if (maxCommentsToAdd < comments.Count)
            {
                failedIdsString += "...";
            }

            return failedIdsString;
        }

        private bool VerifyCommits()
        {
            var gitHelper = new GitHelper();
            
            // If git cannot be set up for this repository, the error is logged and shown, and
            // validation fails without checking any commit.
            if (!gitHelper.Initialize(ScmWizardData.GitMaterialsData.GitExecutableFile, LocalRepositoryPath))
            {
                _log.LogError(gitHelper.ErrorMessage);
                DialogHelper.ShowError(gitHelper.ErrorMessage, ParentWindow);
                return false;
            }

            var failedChangelists = new List<string>();

            foreach (var change in Changelists)
            {
                var commitExists = false;
                // A failed lookup, as opposed to a commit that simply does not exist, aborts the
                // whole check at the first such ID.
                if (!gitHelper.CommitExist(change, out commitExists))
                {
                    _log.LogError(gitHelper.ErrorMessage);
                    
                    DialogHelper.ShowError(gitHelper.ErrorMessage, ParentWindow);
                    return false;
                }

                if (!commitExists)
                {
                    failedChangelists.Add(change);
                }
            }

            // Missing commits do not block on their own: the user is asked, and only a No answer
            // fails validation.
            if(failedChangelists.Count > 0)
            {
                var message = string.Format(c_msg_incorrectCommitsQuestion, GetFailedCommentsString(failedChangelists));
                _log.LogWarningMessage(message);
                if (!DialogHelper.ShowYesNoQuestionDialog(message, ParentWindow))
                {
                    return false;
                }
            }

            return true;
        }

        public override bool IsDataValid(Guid currentStepId)
        {
            if (IsStepId(currentStepId))
            {
                // The shared list is cleared before verification, so if verification fails it
                // stays empty rather than holding earlier IDs.
                ScmWizardData.GitMaterialsData.ChangelistsList.Clear();

                if (OptionsManager.Instance.GitScmOptions.UseCommitVerifier)
                {
                   if (!VerifyCommits())
                   {
                       return false;
                   }
                }

                ScmWizardData.GitMaterialsData.ChangelistsList.AddRange(Changelists);
            }

            return true;
        }

        #endregion
    }
}
