/*
 * Represents one defect row in a defects table and carries out the user's actions on it. Each
 * action calls the server's review service for this defect's Id and then invalidates the owning
 * view model so the table reloads. An editing flag is set by BeginEditing and cleared by Edit,
 * CancelEditing or TrackExternally; while it is set, Equals reports a match for any item of the
 * same type. Otherwise Equals compares only the state and the displayed text fields, and
 * OpenInEditor navigates only when the item has a file.
 */
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.VisualStudio.Utils;
using Json = RalneRex.Collaborator.Api.Json;

namespace RalneRex.Collaborator.SDK
{
    #region DefectTableItem
    public class DefectTableItem
    {
        /// <summary>
        /// Copies every property from the prototype; a null prototype leaves all properties at
        /// their defaults.
        /// </summary>
        public DefectTableItem(DefectTableItem prototypeDefectTableItem)
        {
            Initialize(prototypeDefectTableItem);
        }

        /// <summary>
        /// fileId is 0 when the defect has no file location, which turns OpenInEditor into a no-op.
        /// </summary>
        public DefectTableItem(IDefectsViewModel viewModel, int reviewId, int fileId)
        {
            ViewModel = viewModel;
            FileId = fileId;
            ReviewId = reviewId;            
        }

        protected IDefectsViewModel ViewModel
        {
            get; set;
        }        

        protected int FileId
        {
            get; set;
        }

        protected int ReviewId
        {
            get; set;
        }       

        public Json.Client.DefectState State { get; set; }
        public string StateImage { get; set; }
        public string IdToDisplay { get; set; }
        public int Id { get; set; }
        public bool IsAlternate { get; set; } // does the item use alternating background
        public string Author { get; set; }
        public string Date { get; set; }
        public string Location { get; set; }
        public string Origin { get; set; }
        public string Text { get; set; }
        public string ExternalId { get; set; }     
        /// <summary>
        /// Line number taken from the defect's locator and passed on to editor navigation.
        /// </summary>
        public int LineIndex { get; set; }
        public ObservableCollectionEx<CustomFieldDescription> CustomFields { get; set; }

        private void EndEditing()
        {
            _isEditing = false;
        }

        /// <summary>
        /// Asks the view model to reload so that changes made on the server show up; without a view
        /// model the call is skipped.
        /// </summary>
        private void RefreshData()
        {
            if (ViewModel == null)
            {
                return;
            }
            ViewModel.Invalidate();
        }

        public void Initialize(DefectTableItem prototypeItem)
        {
            if (prototypeItem == null)
            {
                return;
            }
            ViewModel = prototypeItem.ViewModel;
            FileId = prototypeItem.FileId;
            ReviewId = prototypeItem.ReviewId;
            Author = prototypeItem.Author;
            // The collection is shared with the prototype, not copied, so changes to its field
            // objects affect both items.
            CustomFields = prototypeItem.CustomFields;
            Date = prototypeItem.Date;
            ExternalId = prototypeItem.ExternalId;
            Id = prototypeItem.Id;
            IdToDisplay = prototypeItem.IdToDisplay;
            IsAlternate = prototypeItem.IsAlternate;
            Location = prototypeItem.Location;
            Origin = prototypeItem.Origin;
            LineIndex = prototypeItem.LineIndex;
            State = prototypeItem.State;
            StateImage = prototypeItem.StateImage;
            Text = prototypeItem.Text;
        }

        public void MarkFixed()
        {
            Server.Instance.ReviewService.MarkDefect(Id, DefectMarkType.MARK_FIXED, null);
            RefreshData();
        }

        public void Reopen()
        {
            var reviewService = Server.Instance.ReviewService;
            // Only fixed and rejected defects have a reopen action; in any other state no server
            // call is made, but the view still refreshes.
            if (State == Json.Client.DefectState.DEFECT_STATE_FIXED)
            {
                reviewService.MarkDefect(Id, DefectMarkType.MARK_FIXED_NOT, null);
            }
            else if (State == Json.Client.DefectState.DEFECT_STATE_REJECTED)
            {
                reviewService.MarkDefect(Id, DefectMarkType.MARK_PUSHED_BACK_FROM_EXTERNAL, null);
            }
            RefreshData();
        }
        
        public void Delete()
        {
            Server.Instance.ReviewService.DeleteDefect(Id);            
            RefreshData();
        }
    
        #region Editing

        private bool _isEditing;

        public bool CanEdit(string comment, bool showError)
        {
            // View models that are not chat view models cannot validate a description, so editing
            // is refused for them.
            bool checkResult = ViewModel is IChatViewModel &&
                          (ViewModel as IChatViewModel).IsValidDefectDescription(comment, showError);

            return checkResult;
        }

        public void BeginEditing()
        {
            _isEditing = true;
            
        }

        public void CancelEditing()
        {
            EndEditing();
            RefreshData();
        }

        public void Edit(string comment)
        {
            // Sends only each field's title and values; the user and checklist item id that
            // GetChangedField would include are left out.
            var customFields = new System.Collections.Generic.List<CustomField>();

            foreach (var dataContext in CustomFields)
            {
                var customField = new CustomField();
                customField.name = dataContext.title;
                customField.value = dataContext.Values;
                customFields.Add(customField);
            }
            Server.Instance.ReviewService.EditDefect(Id, comment, customFields);
            EndEditing();
            RefreshData();
        }

  #endregion
        #region TrackExternally command

        public void TrackExternally(string externalName)
        {
            Server.Instance.ReviewService.MarkDefect(Id, DefectMarkType.MARK_EXTERNAL, externalName);
            EndEditing();
            RefreshData();   
        }

  #endregion

        #region OpenInEditor

        public void OpenInEditor()
        {
            // FileId 0 means no file location was found, so there is nothing to navigate to.
            if (FileId != 0)
            {
                VSNavigatorHelper.Navigate(ReviewId, FileId, LineIndex);
            }
        }

        #endregion

        #region Equals and GetHashCode

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null) ||
                GetType() != obj.GetType())
            {
                return false;
            }

            // While editing, any same-type item compares equal; this check comes after the type
            // test, so null and other types still return false.
            if (_isEditing)
            {
                return true;
            }

            var d = (DefectTableItem)obj;
            // Id, ExternalId, IdToDisplay, LineIndex and custom fields are not compared, so two
            // items differing only in those count as equal.
            if (!object.Equals(this.State, d.State)) return false;
            if (!string.Equals(this.Author, d.Author)) return false;
            if (!string.Equals(this.Date, d.Date)) return false;
            if (!string.Equals(this.Location, d.Location)) return false;
            if (!string.Equals(this.Origin, d.Origin)) return false;
            if (!string.Equals(this.Text, d.Text)) return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Uses object's reference-based hash.
            return base.GetHashCode();
        }

        #endregion
    }
    #endregion
}
