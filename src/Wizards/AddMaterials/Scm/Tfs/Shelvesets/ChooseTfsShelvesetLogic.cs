/*
 * Lists shelvesets from the TFS version control server and copies the rows the user picks into the
 * shared TFS wizard data. It reaches the server through the changeset step given to its
 * constructor, so that step must exist first. Activate shows which collection is searched,
 * FindButton_Click refills the bound Shelvesets list, and IsDataValid copies the grid's selected
 * rows into TfsData.ShelvesetsList. From here the wizard moves on to local files.
 */
#region Using

using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.TeamFoundation.VersionControl.Client;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SCM.TFS;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.VisualStudio.Options;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.Changesets;

#endregion

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.Shelvesets
{
    /// <summary>
    /// Wizard step that lists the shelvesets of the TFS collection, optionally only the current
    /// user's, and stores the selected ones in the TFS wizard data.
    /// </summary>
    public class ChooseTfsShelvesetLogic : BaseAddMaterialsStep
    {
        /// <summary>
        /// Passed as the step's Id below, so IsStepId matches it and other steps can route here by
        /// it.
        /// </summary>
        public static Guid ID = new Guid("6E1C2F0A-3B7D-4C58-9A41-2D8E5F7B3C96");

        #region Fields

        /// <summary>
        /// Set only in CreateStepView; IsDataValid reads its grid, so it is null until the view has
        /// been built.
        /// </summary>
        private ChooseTfsShelvesetView _chooseTfsShelvesetView;
        private readonly ILogger _log;
        /// <summary>
        /// Supplies the VersionControlServer through GetTFSServer, so both steps use one
        /// connection.
        /// </summary>
        private readonly ChooseTfsChangesetLogic _changesetStep;

        /// <summary>
        /// Find clears and refills this same instance; only a replacement through the setter raises
        /// a change notice.
        /// </summary>
        private ObservableCollection<ShelvesetInfo> _shelvesets = new ObservableCollection<ShelvesetInfo>();
        private string _dialogDescription;

        #endregion

        #region Constructor

        /// <summary>
        /// The collection is reached through the changeset step's connection.
        /// </summary>
        public ChooseTfsShelvesetLogic(ChooseTfsChangesetLogic changesetStep) : base(
            new WizardStepData
            {
                Caption = Resources.c_step_caption_add_tfs_shelvesets,
                Description = Resources.c_step_description_add_tfs_shelvesets,
                HelpUrl = "",
                Id = ID,
                WizardId = Guid.Empty
            })
        {
            _log = new Logger(GetType());
            _changesetStep = changesetStep;
        }

        #endregion

        #region Properties

        public string DialogDescription
        {
            get { return _dialogDescription; }
            set { SetProperty(ref _dialogDescription, value, "DialogDescription"); }
        }

        public ObservableCollection<ShelvesetInfo> Shelvesets
        {
            get { return _shelvesets; }
            set { SetProperty(ref _shelvesets, value, "Shelvesets"); }
        }

        #endregion

        #region Public methods

        public override void Activate()
        {
            ITfsData data = ScmWizardData.TfsData;
            // Joins the two parts with a slash, so a ServerUrl "S" and a CollectionName "C" show
            // as "S/C".
            DialogDescription = data.ServerUrl + "/" + data.CollectionName;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Replaces the list with the collection's shelvesets, only the signed-in user's when the
        /// TFS option asks for it.
        /// </summary>
        public void FindButton_Click(object sender, RoutedEventArgs e)
        {
            // Cleared before anything else, so a missing server or a failed query leaves an empty
            // list rather than the previous results.
            _shelvesets.Clear();

            VersionControlServer vcServer = _changesetStep.GetTFSServer();
            if (vcServer == null)
                return;

            // A null owner, like the null name passed below, matches shelvesets of every owner.
            string owner = null;
            if (OptionsManager.Instance.TfsScmOptions.ShowOnlyCurrentUserData)
            {
                // The server's name for the signed-in identity, so only that user's shelvesets
                // come back.
                owner = vcServer.AuthorizedIdentity.UniqueName;
            }

            // A failure is logged and not rethrown; rows added before it stay listed.
            try
            {
                foreach (Shelveset shelveset in vcServer.QueryShelvesets(null, owner))
                    _shelvesets.Add(new ShelvesetInfo(shelveset));
            }
            catch (Exception exception)
            {
                _log.LogException(exception);
            }
        }

        #endregion

        protected override FrameworkElement CreateStepView()
        {
            _chooseTfsShelvesetView = new ChooseTfsShelvesetView();
            return _chooseTfsShelvesetView;
        }

        /// <summary>
        /// Answers only for its own id; from here the wizard goes to the local files step.
        /// </summary>
        public override Guid GetNextStepId(Guid currentStepId)
        {
            if (!IsStepId(currentStepId))
                return Guid.Empty;
            return AddLocalFilesLogic.ID;
        }

        /// <summary>
        /// Finish is hidden on this step; for other ids the base decides.
        /// </summary>
        public override bool IsFinishVisible(Guid currentStepId)
        {
            return !IsStepId(currentStepId) && base.IsFinishVisible(currentStepId);
        }

        #region Overrides of WizardStepLogic

        /// <summary>
        /// Rebuilds ShelvesetsList from the grid selection each time; an empty selection leaves it
        /// empty.
        /// </summary>
        public override bool IsDataValid(Guid currentStepId)
        {
            // Other steps' ids are not checked here and pass.
            if (!IsStepId(currentStepId))
                return true;

            // Cleared on every call, so validating twice does not add the same shelvesets twice.
            ScmWizardData.TfsData.ShelvesetsList.Clear();

            // The grid allows several rows, which one bound item cannot hold.
            IList items = _chooseTfsShelvesetView._shelvesetsTable.SelectedItems;
            // With no selection the step is still valid and the list stays empty.
            if (items == null)
                return true;

            // Each selected row is cast to ShelvesetInfo, since the grid rows are the items of
            // Shelvesets.
            foreach (ShelvesetInfo shelveset in items)
                ScmWizardData.TfsData.ShelvesetsList.Add(shelveset);

            return true;
        }

        #endregion
    }
}
