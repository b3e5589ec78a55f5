using System;
using System.Collections.ObjectModel;
using System.Windows;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Auto.Changelists {
    /// <summary>
    /// Step which allows the user to enter the Changelist ID of a changelist set up in Auto Configuration or Git.
    /// </summary>
    class AddAutoChangelistLogic : BaseAddMaterialsStep {

        public static Guid ID = new Guid("E332CD8E-A597-4319-8393-349D68B73B57");

        private ObservableCollection<string> _changelists = new ObservableCollection<string>();
        private ObservableCollection<string> _locations = new ObservableCollection<string>();
        private string _selectedLocation = String.Empty;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AddAutoChangelistLogic()
            : base(new SDK.Wizard.WizardStepData {
                Caption = Resources.c_step_caption_add_auto_changelists,
                Id = ID,
                Description = Resources.c_step_description_add_auto_changelists,
                HelpUrl = ""
            }) {
        }

        public override void Initialize() {
            // Seeds the list with the current repository path; calling Initialize again adds the
            // same path a second time.
            Locations.Add(ScmWizardData.LocalRepositoryPath);
            SelectedLocation = ScmWizardData.LocalRepositoryPath;
        }

        public ObservableCollection<string> Locations {
            get { return _locations; }
            set { SetProperty(ref _locations, value); }
        }

        public string SelectedLocation {
            get { return _selectedLocation; }
            set { SetProperty(ref _selectedLocation, value); }
        }

        /// <summary>
        /// Changelists to add to this review.
        /// </summary>
        public ObservableCollection<string> Changelists {
            get { return _changelists; }
            set { _changelists = value; }
        }

        public string SelectedChangelist { get; set; }

        public void AddChangelistId() {
            string changelistIds;
            // Returns false when the dialog is cancelled, in which case nothing changes.
            if (DialogHelper.ShowEditTextDialog("Add Changelists to Review", "Enter some changlist IDs:", String.Empty, out changelistIds, System.Windows.Application.Current.MainWindow)) {
                if (String.IsNullOrWhiteSpace(changelistIds))
                    return;

                // IDs may be separated by newlines, spaces, commas or semicolons; "12, 34;12"
                // gives 12, 34, 12 with empty pieces dropped.
                var changelistIdList = changelistIds.Split(new[] { '\r', '\n', ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < changelistIdList.Length; i++) {
                    string changelistId = changelistIdList[i];
                    // Skips IDs already in the list, compared case-insensitively, so the repeated
                    // 12 above is added once.
                    if (!Changelists.Any(ci => changelistId.Equals(ci, StringComparison.CurrentCultureIgnoreCase)))
                        Changelists.Add(changelistId);
                }


            }
        }

        public void RemoveChangelistId() {
            if (SelectedChangelist == null)
                return;

            // Removes only the first entry equal to the selected string; duplicates cannot arise
            // because AddChangelistId skips them.
            Changelists.Remove(SelectedChangelist);
        }

        public void ChooseLocation() {
            // The dialog opens at the current location; each OK adds the path to Locations even if
            // already present.
            var dialog = new FolderBrowserDialog {
                Description = "Select a location of the local repository",
                SelectedPath = SelectedLocation
            };

            if ((dialog.ShowDialog() == DialogResult.OK)) {
                Locations.Add(dialog.SelectedPath);
                SelectedLocation = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Creates the View for this Wizard Step.
        /// </summary>
        protected override FrameworkElement CreateStepView() {
            return new AddAutoChangelistView();
        }

        /// <summary>
        /// Override this method if you have some custom steps that depend on the ScmWizardData.
        /// 
        /// If wizard data is invalid then return the ID of the step that should be used
        /// when user presses 'Next' button.
        /// </summary>
        public override Guid GetNextStepId(Guid currentStepId) {
            if (IsStepId(currentStepId))
                return AddMaterials.Common.LocalFiles.AddLocalFilesLogic.ID;

            return Guid.Empty;
        }

        public override bool IsFinishVisible(Guid currentStepId) {
            if (IsStepId(currentStepId))
                return false;

            return base.IsFinishVisible(currentStepId);
        }

        /// <summary>
        /// Checks if the data on the current step is valid and if so initializes ScmWizardData.
        /// 
        /// Override if you have custom steps.
        /// </summary>        
        public override bool IsDataValid(Guid currentStepId) {
            if (!IsStepId(currentStepId))
                return true;

             // The chosen folder overwrites the repository path in the shared wizard data for
             // later steps.
             ScmWizardData.LocalRepositoryPath = SelectedLocation;
             // Clearing before AddRange keeps the list equal to the current entries when the step
             // is left more than once.
             ScmWizardData.GetAutoMaterialsData().ChangelistsList.Clear();
             ScmWizardData.GetAutoMaterialsData().ChangelistsList.AddRange(Changelists);            

            return true;
        }

    
    }

}
