/*
 * Reads the review's checklist items from the server and turns each one into a display row with
 * one string per custom field title. It also supplies the custom fields of the selected checklist
 * item. Field definitions come from the review template's checklistCustomFields, and values come
 * from each item's customFieldValue entries, matched by title. When the user edits one of the
 * selected item's fields, the change goes back as an editReview request carrying that one field,
 * and any error text is stored on the field's description.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.ReviewService;
using RalneRex.Collaborator.Api.Json.SystemAdmin;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Api.Utils;
using RalneRex.Collaborator.ReviewSummaryEditor.ParticipantCustomFields;
using RalneRex.Collaborator.SDK;
using CollectionsHelper = RalneRex.Collaborator.SDK.CollectionsHelper;

namespace RalneRex.Collaborator.ReviewSummaryEditor.ChecklistCustomFields
{
    public class ChecklistCustomFieldsViewModel : BaseItemCustomFieldsViewModel<ReviewChecklistItem, ChecklistItemCustomFields>
    {
        #region Constructors

        /// <summary>
        /// Passes true to the base class, which forwards it as performUpdateOnSetDataModel.
        /// </summary>
        public ChecklistCustomFieldsViewModel()
            : base(true)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns an empty collection when there is no item, no template or no template checklist
        /// fields. Otherwise the result follows the template's field order and includes only fields
        /// for which the item has a value entry with the same title. Each description is tagged
        /// with the item's id, so UpdateCustomFields sees a change of item even when the values
        /// match.
        /// </summary>
        private ObservableCollectionEx<CustomFieldDescription> GetCheckListCustomFields(ReviewChecklistItem selectedItem)
        {
            ObservableCollectionEx<CustomFieldDescription> result = new ObservableCollectionEx<CustomFieldDescription>();
            if (selectedItem == null)
            {
                return result;
            }

            ReviewTemplate reviewTemplate = GetReviewTemplate();
            if (reviewTemplate == null)
            {
                return result;
            }

            var customFields = reviewTemplate.checklistCustomFields;
            if (IsNullOrEmpty(customFields))
            {
                return result;
            }

            foreach (var customFieldSettings in customFields)
            {
                var customFieldSettingsTarget = selectedItem.customFieldValue?.Find(cfst => cfst.customFieldTitle.Equals(customFieldSettings.title));
                if (customFieldSettingsTarget != null)
                {
                    CustomFieldDescription customFieldDescription = new CustomFieldDescription(customFieldSettings, customFieldSettingsTarget.customFieldValue, string.Empty, true);
                    customFieldDescription.ChecklistItemId = selectedItem.id;
                    result.Add(customFieldDescription);
                }
            }

            return result;
        }

        #endregion

        #region Overrides

        protected override void OnCustomFieldItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores changes while LockedObject is Items, which UpdateCustomFields sets during a
            // merge, so refreshed server values are not sent back as edits.
            if (LockedObject == Items)
            {
                return;
            }

            CustomFieldChangedEventArgs customFieldChangedEventArgs = e as CustomFieldChangedEventArgs;
            // Only CustomFieldChangedEventArgs lead to a request; other property changes are
            // dropped.
            if (customFieldChangedEventArgs != null)
            {
                editReview editReview = CreateEditReviewRequest();

                editReview.checklistItemCustomFields = new List<CustomField>();
                editReview.checklistItemCustomFields.Add(customFieldChangedEventArgs.ChangedField);

                string errorMessage;
                EditReviewData(editReview, out errorMessage);

                // The error text from EditReviewData is stored on the description of the field
                // that was edited.
                customFieldChangedEventArgs.CustomFieldDescription.ErrorMessage = errorMessage;
            }
        }

        /// <summary>
        /// Compares each raw item with the row of the same id. Both sides join a field's values
        /// with newlines and the fields with nothing, so equal data gives equal strings. A missing
        /// row or any mismatch returns true at once. Rows with no raw item are not checked here;
        /// ShouldUpdateItems catches that through the counts.
        /// </summary>
        protected override bool IsItemsValuesDifferent()
        {
            if (IsNullOrEmpty(ReviewItems) || IsNullOrEmpty(Items))
            {
                return true;
            }

            foreach (var checklistItem in ReviewItems)
            {
                var itemCustomFields = Items.FirstOrDefault(clcfi => clcfi.ItemId == checklistItem.id);
                if (itemCustomFields == null)
                {
                    return true;
                }

                string valueToCheck = GetItemCustomFieldsValue(itemCustomFields);
                if (!GetItemCustomFieldsValue(checklistItem.customFieldValue).Equals(valueToCheck))
                {
                    return true;
                }
            }

            return false;
        }

        protected override void UpdateReviewItems()
        {
            // Replaces ReviewItems as a whole with the checklist items fetched for
            // DataModel.ReviewId.
            var checkListItems = Server.ReviewService.GetReviewChecklistItems(DataModel.ReviewId);
            ReviewItems = checkListItems;
        }

        /// <summary>
        /// Picks the raw item whose id matches the selected row, or the first raw item when nothing
        /// is selected or the id is gone. An empty ReviewItems gives an empty result.
        /// SelectedItemTitle is set from the chosen item's title as a side effect.
        /// </summary>
        protected override ObservableCollectionEx<CustomFieldDescription> GetSelectedItemCustomFieldsFromServer()
        {
            if (IsNullOrEmpty(ReviewItems))
            {
                return new ObservableCollectionEx<CustomFieldDescription>();
            }

            ReviewChecklistItem selectedItemServer = null;
            if (SelectedItem != null)
            {
                selectedItemServer = ReviewItems.FirstOrDefault(rp => rp.id == SelectedItem.ItemId);
            }

            if (selectedItemServer == null)
            {
                selectedItemServer = ReviewItems.First();
            }

            SelectedItemTitle = string.Format("Specify custom fields for {0}", selectedItemServer.title);
            return GetCheckListCustomFields(selectedItemServer);
        }

        protected override void UpdateItems()
        {
            // With no selection the id falls back to 0, which then matches only a row whose id is
            // 0.
            int previousSelectedId = SelectedItem != null ? SelectedItem.ItemId : 0;

            List<ChecklistItemCustomFields> itemsCollectionToOrder = new List<ChecklistItemCustomFields>();

            //fill items source
            foreach (var checklistItem in ReviewItems)
            {
                var newItem = new ChecklistItemCustomFields()
                {
                    ItemId = checklistItem.id,
                    ItemTitle = checklistItem.title,
                    ItemState = checklistItem.@checked,
                    CustomFieldValues = new List<string>()
                };
                // One value per title in CustomFieldTitles order, so row columns line up with the
                // header; a missing field becomes an empty string, and several values are joined
                // with newlines.
                foreach (var customFieldTitle in CustomFieldTitles)
                {
                    // customFieldValue is null-checked here, as in
                    // GetCheckListCustomFields.
                    var customFieldValue = checklistItem.customFieldValue?.Find(cfst => cfst.customFieldTitle.Equals(customFieldTitle));
                    if (customFieldValue == null)
                    {
                        newItem.CustomFieldValues.Add(string.Empty);
                    }
                    else
                    {
                        newItem.CustomFieldValues.Add(string.Join(Environment.NewLine, customFieldValue.customFieldValue.ToArray()));
                    }
                }
                itemsCollectionToOrder.Add(newItem);
            }

            Items.Clear();
            // Rows are sorted by ItemId before insertion, so row order does not depend on the
            // server's order.
            CollectionsHelper.AddRange(Items, itemsCollectionToOrder.OrderBy(ci => ci.ItemId));

            //try update item selected by user
            ChecklistItemCustomFields newChlSelected = null;
            foreach (var item in Items)
                if (item.ItemId == previousSelectedId)
                {
                    newChlSelected = item;
                }

            //if item user selected doesn't exist, select first item
            if (newChlSelected == null && Items.Count > 0)
            {
                newChlSelected = Items[0];
            }

            // Stays null when there are no rows.
            SelectedItem = newChlSelected;
        }

        #endregion
    }
}
