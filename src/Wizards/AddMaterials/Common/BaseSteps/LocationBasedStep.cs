/*
 * Holds the candidate local repository folders and the one selected for a wizard step. Changing
 * SelectedLocation calls StopCurrentOperation and re-activates the step unless Initialize made the
 * change. It then calls OnSelectedLocationChanges; both hooks are empty here for subclasses to
 * override. Validation for this step requires a non-blank location.
 */
using RalneRex.Collaborator.SCM;
using RalneRex.Collaborator.SCM.Git;
using RalneRex.Collaborator.SCM.TFS;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps
{
   abstract class LocationBasedStep : BaseAddMaterialsStep
   {
      #region Fields

      private const string CURRENT_DIRECTORY_PROPERTY_NAME = "currentdirectory";

      private ObservableCollection<string> _locations = new ObservableCollection<string>();
      private string _selectedLocation = string.Empty;

      /// <summary>
      /// Compared by reference with LockedObject so that the SelectedLocation setter can tell when
      /// Initialize is assigning it.
      /// </summary>
      private object _selectedLocationLock = new object();

      #endregion Fields

      #region Constructors

      public LocationBasedStep(RalneRex.Collaborator.SDK.Wizard.WizardStepData wizardStepData)
         : base(wizardStepData)
      {
      }

      #endregion Constructors

      #region Methods

      /// <summary>
      /// Opens a folder picker at the current location. On OK the path is appended to Locations,
      /// even if it is already listed, and then selected, which runs the setter's side effects.
      /// </summary>
      public void ChooseLocation()
      {
         var folderBrowserDialog = new FolderBrowserDialog();
         folderBrowserDialog.Description = "Select a location of the local repository";
         folderBrowserDialog.SelectedPath = SelectedLocation;

         if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
         {
            Locations.Add(folderBrowserDialog.SelectedPath);
            SelectedLocation = folderBrowserDialog.SelectedPath;
         }
      }

      protected virtual void StopCurrentOperation()
      {
      }

      /// <summary>
      /// Does the same steps as ChooseLocation.
      /// </summary>
      public void AddLocation()
      {
         var folderBrowserDialog = new FolderBrowserDialog();
         folderBrowserDialog.Description = "Select a location of the local repository";
         folderBrowserDialog.SelectedPath = SelectedLocation;

         if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
         {
            Locations.Add(folderBrowserDialog.SelectedPath);
            SelectedLocation = folderBrowserDialog.SelectedPath;
         }
      }

      /// <summary>
      /// Selects the first location while LockedObject holds the sentinel, so the setter skips
      /// Activate. The finally block clears LockedObject even if the setter throws. An empty list
      /// leaves the selection unchanged.
      /// </summary>
      public override void Initialize()
      {
         if (Locations.Count > 0)
         {
            LockedObject = _selectedLocationLock;
            try
            {
               SelectedLocation = Locations[0];
            }
            finally
            {
               LockedObject = null;
            }
         }
      }


      /// <summary>
      /// Step ids other than this step's pass at once. For this step a null, empty or whitespace
      /// location fails, and the result of ShowError is returned.
      /// </summary>
      public override bool IsDataValid(Guid currentStepId)
      {
         if (!IsStepId(currentStepId))
         {
            return true;
         }
         return !string.IsNullOrWhiteSpace(SelectedLocation) || ShowError("Please specify changes location.");
      }


      #endregion Methods

      #region Properties

      public ObservableCollection<string> Locations
      {
         get { return _locations; }
         set
         {
            SetProperty(ref _locations, value, "Locations");
         }
      }

      public string SelectedLocation
      {
         get { return _selectedLocation; }
         set
         {
            // The old value is captured before SetProperty overwrites the field, for the
            // comparison below.
            string previousLocation = _selectedLocation;
            if(SetProperty(ref _selectedLocation, value, "SelectedLocation"))
            {
               StopCurrentOperation();

               if (LockedObject != _selectedLocationLock)
               {
                  Activate();
               }
            }
            // This separate ordinal comparison against the captured value runs after
            // StopCurrentOperation and any Activate call.
            if (!string.Equals(previousLocation, _selectedLocation))
            {
               OnSelectedLocationChanges();
            }
         }
      }

      protected virtual void OnSelectedLocationChanges()
      {}

      #endregion Properties
   }
}
