/*
 * Drives the Mercurial wizard step where the user enters changelist IDs to add to a review.
 * AddChangelistId splits dialog input into unique entries in Changelists, and RemoveChangelistId
 * drops the selected one. IsDataValid copies the list into MercurialMaterialsData.ChangelistsList
 * without checking that the IDs exist. The wizard always continues to the local files step from
 * here.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Windows;

using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.SDK.Wizard;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial.Changelists
{
    internal class ChooseMercurialChangelistLogic : BaseAddMaterialsStep
    {
        #region ctors

        public ChooseMercurialChangelistLogic() : 
            base(new WizardStepData()
        {
            Caption = Resources.c_step_caption_add_mercurial_changelists,
            Description = Resources.c_step_description_add_mercurial_changelists,
            HelpUrl = String.Empty,
            Id = ID,
            WizardId = Guid.Empty
        })
        {
        }

        #endregion

        #region Non-Public methods and properties

        public static Guid ID = new Guid("A8FE0F59-AC1C-4849-99DE-E6C3531C5B93");

        #endregion ///Non-Public methods and properties

        #region Overrides

        public override void Initialize()
        {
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

        /// <summary>
        /// Adds the changelist.
        /// </summary>
        public void AddChangelistId()
        {
            string changelistsList;
            // The dialog is always owned by the application main window.
            if (DialogHelper.ShowEditTextDialog("Add Changelists to Review", "Enter some changlist IDs:", string.Empty, out changelistsList, Application.Current.MainWindow))
            {
                if (string.IsNullOrWhiteSpace(changelistsList))
                    return;

                // Separators are newlines, spaces, commas and semicolons; runs of them produce no
                // empty IDs.
                string[] changelistNumberStrings = changelistsList.Split(new char[] { '\n', '\r', ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < changelistNumberStrings.Length; i++)
                {
                    string string_id = changelistNumberStrings[i];

                    // Duplicates are judged ignoring case under the current culture, against
                    // everything already listed, including IDs added earlier in the same input. So
                    // "r1 R1 r2" adds only "r1" and "r2".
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

            // Remove deletes the first entry equal to the exact selected text.
            Changelists.Remove(SelectedChangelist);
        }

        #endregion

        #region IWizardStepLogic Overrides

        protected override System.Windows.FrameworkElement CreateStepView()
        {
            return new ChooseMercurialChangelistView();
        }

        public override Guid GetNextStepId(Guid currentStepId)
        {
            // Any other step ID yields Guid.Empty.
            return !IsStepId(currentStepId) ?
                Guid.Empty :
                AddLocalFilesLogic.ID;
        }

        public override bool IsFinishVisible(Guid currentStepId)
        {
            // Finish is hidden while this step is current; otherwise the base class decides.
            return !IsStepId(currentStepId) && base.IsFinishVisible(currentStepId);
        }

        public override bool IsDataValid(Guid currentStepId)
        {
            if (IsStepId(currentStepId))
            {
                // Clearing first keeps the shared list equal to the current entries when the user
                // revisits this step; validation never fails.
                ScmWizardData.MercurialMaterialsData.ChangelistsList.Clear();
                ScmWizardData.MercurialMaterialsData.ChangelistsList.AddRange(Changelists);
            }

            return true;
        }
        #endregion
    }
}
