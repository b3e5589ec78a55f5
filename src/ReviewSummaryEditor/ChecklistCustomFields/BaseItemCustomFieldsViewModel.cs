/*
 * Keeps a list of review items and the custom fields of one selected item in step with server
 * data, and concrete item kinds such as checklist items build on it. A refresh runs in two steps:
 * Update reads the raw items and the selected item's fields on the calling thread, then queues
 * DoUpdate on the WPF dispatcher. OnSelectedItemChanged takes the same path synchronously through
 * GetUpdateParams. DoUpdate first merges the server fields into SelectedItemCustomFields and then
 * rebuilds the display rows only when ShouldUpdateItems says they are stale. While the merge runs,
 * LockedObject holds the items collection, so subclass change handlers can tell server-driven
 * changes from user edits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.SystemAdmin;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Api.Utils;
using RalneRex.Collaborator.ReviewSummaryEditor.ParticipantCustomFields;
using RalneRex.Collaborator.SDK;
using CollectionsHelper = RalneRex.Collaborator.SDK.CollectionsHelper;
using Action = System.Action;

namespace RalneRex.Collaborator.ReviewSummaryEditor.ChecklistCustomFields
{
    /// <summary>
    /// IC is the raw item type read from the server into ReviewItems; CFIC is the display row type
    /// held in Items and must derive from ItemCustomFields.
    /// </summary>
    public abstract class BaseItemCustomFieldsViewModel<IC, CFIC> : ReviewBaseViewModel
        where CFIC : ItemCustomFields
    {
        /// <summary>
        /// GetReviewTemplate logs this message, and does not throw it, when any link in the
        /// DataModel chain to the template is null.
        /// </summary>
        public string ReviewTemplateNullError { get; } = "Review template cannot be empty.";

        #region Properties

        /// <summary>
        /// Raw items as last read from the server; ShouldUpdateItems and IsItemsValuesDifferent
        /// compare them with Items to decide whether the rows are stale.
        /// </summary>
        private List<IC> _reviewItems = new List<IC>();

        public List<IC> ReviewItems
        {
            get
            {
                return _reviewItems;
            }
            set
            {
                SetProperty(ref _reviewItems, value, "ReviewItems");
            }
        }

        /// <summary>
        /// Display rows built from ReviewItems by UpdateItems; UpdateCustomFields assigns this
        /// backing instance to LockedObject during a merge.
        /// </summary>
        private ObservableCollectionEx<CFIC> _items = new ObservableCollectionEx<CFIC>();

        public ObservableCollectionEx<CFIC> Items
        {
            get
            {
                return _items;
            }
            set
            {
                SetProperty(ref _items, value, "Items");
            }
        }

        /// <summary>
        /// Titles of the selected item's fields in server order; index i matches
        /// SelectedItemCustomFields[i] and each row's CustomFieldValues[i]. UpdateCustomFieldTitles
        /// replaces the whole list, so the setter raises the change notification.
        /// </summary>
        private List<string> _customFieldTitles = new List<string>();

        public List<string> CustomFieldTitles
        {
            get
            {
                return _customFieldTitles;
            }
            set
            {
                SetProperty(ref _customFieldTitles, value, "CustomFieldTitles");
            }
        }

        private CFIC _selectedItem;

        public CFIC SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                SetProperty(ref _selectedItem, value, "SelectedItem");
            }
        }

        private string _selectedItemTitle;

        public string SelectedItemTitle
        {
            get
            {
                return _selectedItemTitle;
            }
            set
            {
                SetProperty(ref _selectedItemTitle, value, "SelectedItemTitle");
            }
        }

        /// <summary>
        /// UpdateCustomFields edits this collection in place, so the ItemPropertyChanged handler
        /// subscribed in the constructor stays attached to the same instance.
        /// </summary>
        private ObservableCollectionEx<CustomFieldDescription> _selectedItemCustomFields = new ObservableCollectionEx<CustomFieldDescription>();

        public ObservableCollectionEx<CustomFieldDescription> SelectedItemCustomFields
        {
            get
            {
                return _selectedItemCustomFields;
            }
            set
            {
                SetProperty(ref _selectedItemCustomFields, value, "SelectedItemCustomFields");
            }
        }

        /// <summary>
        /// Snapshot handed to DoUpdate: whether the rows must be rebuilt, and the field list to
        /// merge into SelectedItemCustomFields.
        /// </summary>
        protected class UpdateParams
        {
            public bool shouldUpdateItems;
            public ObservableCollectionEx<CustomFieldDescription> selectedItemCustomFieldsFromServer;
        }

        #endregion

        #region Constructors

        public BaseItemCustomFieldsViewModel(bool performUpdateOnSetDataModel)
            : base(performUpdateOnSetDataModel)
        {
            // The constructor subscribes this handler, and DoDispose removes it before base
            // disposal runs.
            SelectedItemCustomFields.ItemPropertyChanged += OnCustomFieldItemPropertyChanged;
        }

        #endregion

        #region Overrides

        protected override void DoDispose()
        {
            SelectedItemCustomFields.ItemPropertyChanged -= OnCustomFieldItemPropertyChanged;
            base.DoDispose();
        }

        /// <summary>
        /// Receives ItemPropertyChanged from SelectedItemCustomFields; implementations decide
        /// whether a change is a user edit to send to the server.
        /// </summary>
        protected abstract void OnCustomFieldItemPropertyChanged(object sender, PropertyChangedEventArgs e);

        #endregion

        #region Actions

        public void OnSelectedItemChanged()
        {
            // Does nothing while IsUpdating is true.
            if (IsUpdating)
            {
                return;
            }
            // Clearing first makes the count differ from the server list, unless that list is also
            // empty, so UpdateCustomFields takes its full-replace branch and rebuilds
            // CustomFieldTitles.
            SelectedItemCustomFields.Clear();

            var updateParams = GetUpdateParams();
            DoUpdate(updateParams);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// True for null or a zero count; takes any non-generic ICollection, such as List&lt;T&gt;
        /// or the observable collections used here.
        /// </summary>
        protected bool IsNullOrEmpty(ICollection collection)
        {
            return collection == null || collection.Count == 0;
        }

        /// <summary>
        /// Joins the field's Values with no separator into one string for equality checks, e.g.
        /// ["a","b"] gives "ab"; null when the description or its Values is null.
        /// </summary>
        protected string GetCustomFieldStringValue(CustomFieldDescription customFieldDescription)
        {
            return customFieldDescription?.Values != null ? string.Join(string.Empty, customFieldDescription.Values.ToArray()) : null;
        }

        /// <summary>
        /// Same as GetCustomFieldStringValue, but over the description's items list.
        /// </summary>
        protected string GetCustomFieldStringContent(CustomFieldDescription customFieldDescription)
        {
            return customFieldDescription?.items != null ? string.Join(string.Empty, customFieldDescription.items.ToArray()) : null;
        }

        /// <summary>
        /// Joins a row's CustomFieldValues with no separator; a null row gives an empty string, not
        /// null.
        /// </summary>
        protected string GetItemCustomFieldsValue(CFIC itemCustomFields)
        {
            return itemCustomFields != null ? string.Join(string.Empty, itemCustomFields.CustomFieldValues.ToArray()) : string.Empty;
        }

        /// <summary>
        /// Walks CustomFieldTitles in order, and for each title found in customFieldValues appends
        /// that field's values joined by newlines, with nothing between fields. Titles with no
        /// match add nothing. For titles [A, B] with A = [x, y] and B = [z], the result is "x" +
        /// NewLine + "y" + "z".
        /// </summary>
        protected string GetItemCustomFieldsValue(List<CustomFieldSettingsTarget> customFieldValues)
        {
            string value = string.Empty;

            foreach (var customFieldTitle in CustomFieldTitles)
            {
                var customFieldValue = customFieldValues?.Find(cfst => cfst.customFieldTitle.Equals(customFieldTitle));
                if (customFieldValue != null)
                {
                    value += string.Join(Environment.NewLine, customFieldValue.customFieldValue.ToArray());
                }
            }

            return value;
        }

        protected ReviewTemplate GetReviewTemplate()
        {
            // Null-conditional access turns any missing link into null; callers must handle a null
            // return.
            var reviewTemplate = DataModel?.ReviewSummary?.generalInfo?.reviewTemplate;

            if (reviewTemplate == null)
            {
                Log.LogError(ReviewTemplateNullError);
            }

            return reviewTemplate;
        }

        #endregion

        #region Update

        /// <summary>
        /// Both values are read on the calling thread, which is the UI thread for
        /// OnSelectedItemChanged. Update instead reads the server fields off the UI thread and
        /// decides on rebuilding the items on the dispatcher.
        /// </summary>
        protected UpdateParams GetUpdateParams()
        {
            return new UpdateParams()
            {
                shouldUpdateItems = ShouldUpdateItems(),
                selectedItemCustomFieldsFromServer = GetSelectedItemCustomFieldsFromServer()
            };
        }

        /// <summary>
        /// Merges the fields first, then rebuilds the rows if the snapshot asks for it. Returns at
        /// once when BeginUpdate returns false. EndUpdate sits in finally, so it runs even when a
        /// step throws.
        /// </summary>
        protected void DoUpdate(UpdateParams updateParams)
        {
            if (!BeginUpdate())
            {
                return;
            }

            try
            {
                UpdateCustomFields(updateParams.selectedItemCustomFieldsFromServer);

                if (updateParams.shouldUpdateItems)
                {
                    UpdateItems();
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// True when either list is null or empty, when the counts differ, or when the subclass
        /// finds different values. For example, 3 raw items and 2 rows give true without calling
        /// IsItemsValuesDifferent.
        /// </summary>
        private bool ShouldUpdateItems()
        {
            if (IsNullOrEmpty(ReviewItems) || IsNullOrEmpty(Items))
            {
                return true;
            }

            return ReviewItems.Count != Items.Count || IsItemsValuesDifferent();
        }

        protected abstract bool IsItemsValuesDifferent();
        protected abstract void UpdateReviewItems();
        protected abstract void UpdateItems();
        protected abstract ObservableCollectionEx<CustomFieldDescription> GetSelectedItemCustomFieldsFromServer();

        private void UpdateCustomFieldTitles(ObservableCollectionEx<CustomFieldDescription> newCustomFields)
        {
            // Builds a new list rather than editing the old one, so assigning CustomFieldTitles
            // raises a change notification.
            List<string> customFieldTitles = new List<string>();
            customFieldTitles.AddRange(newCustomFields.Select(cfd => cfd.title));
            CustomFieldTitles = customFieldTitles;
        }

        /// <summary>
        /// Merges server fields into SelectedItemCustomFields. When the counts differ, the
        /// collection and the titles are rebuilt. Otherwise each position is compared and replaced
        /// only if its items, Values, User or ChecklistItemId differ, so unchanged entries stay the
        /// same objects. LockedObject holds _items for the whole merge and is cleared in finally.
        /// </summary>
        private void UpdateCustomFields(ObservableCollectionEx<CustomFieldDescription> selectedItemCustomFieldsFromServer)
        {
            LockedObject = _items;
            try
            {
                if (selectedItemCustomFieldsFromServer.Count != SelectedItemCustomFields.Count)
                {
                    SelectedItemCustomFields.Clear();
                    foreach (var itemCustomField in selectedItemCustomFieldsFromServer)
                    {
                        SelectedItemCustomFields.Add(itemCustomField);
                    }
                    UpdateCustomFieldTitles(selectedItemCustomFieldsFromServer);
                }
                else
                {
                    bool customFieldTitleChanged = false;
                    for (int i = 0; i < selectedItemCustomFieldsFromServer.Count; ++i)
                    {
                        CustomFieldDescription fromServer = selectedItemCustomFieldsFromServer[i];
                        string serverContent = GetCustomFieldStringContent(fromServer);
                        string serverValue = GetCustomFieldStringValue(fromServer);
                        var current = SelectedItemCustomFields[i];
                        string currentContent = GetCustomFieldStringContent(current);
                        string currentValue = GetCustomFieldStringValue(current);
                        bool updateChecklistItemId = fromServer.ChecklistItemId != SelectedItemCustomFields[i].ChecklistItemId;
                        bool updateContent = !string.Equals(currentContent, serverContent);
                        bool updateValue = !string.Equals(currentValue, serverValue);
                        bool updateUser = !string.Equals(current.User, fromServer.User);
                        if (updateContent || updateValue || updateUser || updateChecklistItemId)
                        {
                            SelectedItemCustomFields[i] = fromServer;
                        }
                        // Each title is compared with the title at the same position; any mismatch
                        // causes one rebuild of the whole title list after the loop.
                        if (!fromServer.title.Equals(CustomFieldTitles[i]))
                        {
                            customFieldTitleChanged = true;
                        }
                    }
                    if (customFieldTitleChanged)
                    {
                        UpdateCustomFieldTitles(selectedItemCustomFieldsFromServer);
                    }
                }
            }
            finally
            {
                LockedObject = null;
            }
        }

        protected override void Update()
        {
            // UpdateReviewItems must come first, because the subclass's field lookup reads
            // ReviewItems.
            UpdateReviewItems();
            var selectedItemCustomFieldsFromServer = GetSelectedItemCustomFieldsFromServer();

            // BeginInvoke returns at once, so Update finishes before the merge. ShouldUpdateItems
            // is evaluated inside the queued lambda, against Items as they stand when the
            // dispatcher runs it.
            Application.Current.Dispatcher.BeginInvoke((Action)(() => DoUpdate(new UpdateParams()
            {
                shouldUpdateItems = ShouldUpdateItems(),
                selectedItemCustomFieldsFromServer = selectedItemCustomFieldsFromServer
            })));
        }

        #endregion
    }
}
