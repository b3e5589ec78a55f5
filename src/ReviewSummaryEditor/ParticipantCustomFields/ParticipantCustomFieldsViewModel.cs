/*
 * Supplies the participant custom-field editor: it builds one row per review participant, decides
 * which fields the current user may edit, and sends edits back to the server. Update refreshes the
 * cached user list before the base class runs the overrides. UpdateReviewItems takes the sorted
 * participants, UpdateItems turns them into rows in CustomFieldTitles order, and
 * IsItemsValuesDifferent compares the two. GetSelectedItemCustomFieldsFromServer builds the field
 * descriptions for the selected row, and OnCustomFieldItemPropertyChanged posts each changed
 * field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.SystemAdmin;
using RalneRex.Collaborator.Api.Json.User;
using RalneRex.Collaborator.Api.Json.ReviewService;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.ReviewSummaryEditor.ChecklistCustomFields;
using RalneRex.Collaborator.VisualStudio.Utils;

namespace RalneRex.Collaborator.ReviewSummaryEditor.ParticipantCustomFields
{
    public class ParticipantCustomFieldsViewModel : BaseItemCustomFieldsViewModel<ReviewParticipant, ParticipantCustomFields>
    {
        /// <summary>
        /// Cached copy of the server's user list, used only to map user ids to logins;
        /// UpdateAllUsers replaces it as a whole.
        /// </summary>
        private List<UserInfo> AllUsers { get; set; }

        #region Constructor

        public ParticipantCustomFieldsViewModel()
            : base(true)
        {
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Called on a property change event for an item in <see cref="Items"/> property
        /// </summary>
        /// <param name="sender">Item on that the change event was selected</param>
        /// <param name="e">Parameters of property change event</param>
        protected override void OnCustomFieldItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // While Items is the locked object, change notifications are ignored, so nothing is
            // sent to the server for them.
            if (LockedObject == Items)
            {
                return;
            }

            var args = e as CustomFieldChangedEventArgs;
            if (args != null)
            {
                editReview editReviewRequest = CreateEditReviewRequest();
                editReviewRequest.participantCustomFields = new List<CustomField>();
                editReviewRequest.participantCustomFields.Add(args.ChangedField);

                string errorMessage;

                EditReviewData(editReviewRequest, out errorMessage);
                // The message from EditReviewData is written onto the edited field's description
                // on every edit, overwriting any earlier message.
                args.CustomFieldDescription.ErrorMessage = errorMessage;
            }
        }

        /// <summary>
        /// Checks the values of <see cref="ReviewParticipant.customFieldValue"/> and <see cref="Items"/>
        /// Checks if there are differences between the two collections elements
        /// </summary>
        /// <returns></returns>
        protected override bool IsItemsValuesDifferent()
        {
            // A null or empty collection on either side counts as different.
            if (IsNullOrEmpty(ReviewItems) || IsNullOrEmpty(Items))
            {
                return true;
            }

            foreach (var participant in ReviewItems)
            {
                var itemCustomFields = Items.FirstOrDefault(pcfi => pcfi.ItemId == participant.user.id);
                if (itemCustomFields == null) return true;

                string itemCustomFieldsValue = GetItemCustomFieldsValue(itemCustomFields);

                // Both sides are reduced to a single string by GetItemCustomFieldsValue before
                // comparing, so only the combined values matter.
                if (!GetItemCustomFieldsValue(participant.customFieldValue).Equals(itemCustomFieldsValue))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates items in <see cref="ReviewItems"/>
        /// </summary>
        protected override void UpdateReviewItems()
        {
            List<ReviewParticipant> participants = DataModel.ReviewParticipants;

            // Sorts the model's own list in place by ordinal display name, so uppercase comes
            // before lowercase: "Zoe" sorts ahead of "adam". The copy is taken after sorting.
            participants.Sort((x, y) => string.CompareOrdinal(x.displayName, y.displayName));

            ReviewItems = new List<ReviewParticipant>(participants);
        }

        /// <summary>
        /// Updates items in <see cref="Items"/>
        /// </summary>
        protected override void UpdateItems()
        {
            // Remembers the selection by user id, with 0 meaning none, because every row object is
            // recreated below.
            int selectedItemId = SelectedItem != null ? SelectedItem.ItemId : 0;

            ParticipantCustomFields newSelectedItem = null;

            Items.Clear();

            foreach (ReviewParticipant participant in ReviewItems)
            {
                var pcf = new ParticipantCustomFields
                {
                    ItemId = participant.user.id,
                    ParticipantFullName = participant.user.fullName,
                    ParticipantLogin = GetUserLoginById(participant.user.id),
                    CustomFieldValues = new List<string>()
                };

                // Values are added in CustomFieldTitles order, one per title, so each row's value
                // list lines up with the header columns.
                foreach (string customFieldTitle in CustomFieldTitles)
                {
                    CustomFieldSettingsTarget customFieldValue = participant.customFieldValue.Find(cfst => cfst.customFieldTitle.Equals(customFieldTitle));

                    if (customFieldValue == null)
                    {
                        // A title the participant has no value for still gets an empty entry,
                        // which keeps the positions aligned.
                        pcf.CustomFieldValues.Add(string.Empty);
                    }
                    else
                    {
                        // A multi-value field becomes one cell: values "a" and "b" are joined as
                        // "a", StringUtils.Character.NewLine, "b".
                        pcf.CustomFieldValues.Add(string.Join(StringUtils.Character.NewLine, customFieldValue.customFieldValue.ToArray()));
                    }
                }

                if (pcf.ItemId == selectedItemId)
                {
                    newSelectedItem = pcf;
                }

                Items.Add(pcf);
            }

            // If the previously selected user is gone, the first row becomes selected; with no
            // rows, the selection becomes null.
            if (newSelectedItem == null && Items.Count > 0)
            {
                newSelectedItem = Items[0];
            }

            SelectedItem = newSelectedItem;
        }

        protected override ObservableCollectionEx<CustomFieldDescription> GetSelectedItemCustomFieldsFromServer()
        {
            ReviewTemplate reviewTemplate = GetReviewTemplate();

            if (IsNullOrEmpty(ReviewItems))
            {
                return GetParticipantCustomFields(reviewTemplate, null);
            }

            ReviewParticipant participant = null;

            if (SelectedItem != null)
            {
                participant = ReviewItems.FirstOrDefault(rp => rp.user.id == SelectedItem.ItemId);
            }
            
            // Falls back to the first participant when nothing is selected or the selected user is
            // no longer in the review.
            if (participant == null)
            {
                participant = ReviewItems.First();
            }

            SelectedItemTitle = string.Format(Resources.c_label_SelectedUsersCustomFieldsCaption, participant.displayName);

            return GetParticipantCustomFields(reviewTemplate, participant);
        }

        protected override void Update()
        {
            // Refreshed first so that login lookups made while rows are rebuilt use the current
            // user list.
            UpdateAllUsers();

            // The base reads the participants and their fields here and queues the rebuild to the
            // UI thread, because it changes bound collections.
            base.Update();
        }

        #endregion

        #region Private Methods

        private void UpdateAllUsers(bool forceUpdate = false)
        {
            // The returned list is copied into a new list, so later additions to or removals from
            // it don't change AllUsers.
            List<UserInfo> serverUsers = Server.UserService.GetUserList(forceUpdate);
            AllUsers = new List<UserInfo>(serverUsers);
        }

        /// <summary>
        /// Returns participant custom fields
        /// </summary>
        /// <returns>Participant custom fields</returns>
        private ObservableCollectionEx<CustomFieldDescription> GetParticipantCustomFields(ReviewTemplate reviewTemplate, ReviewParticipant participant)
        {
            var customFieldDescriptions = new ObservableCollectionEx<CustomFieldDescription>();

            // Returns an empty collection when there is no template, no participant, or no
            // participant field settings in the template.
            if (reviewTemplate == null || participant == null )
            {
                return customFieldDescriptions;
            }

            List<CustomFieldSettings> participantCustomFieldSettings = reviewTemplate.participantCustomFields;

            if (IsNullOrEmpty(participantCustomFieldSettings))
            {
                return customFieldDescriptions;
            }

            UserInfo currentUser = Server.UserService.GetUserInfo();
            // The current user's own participant entry decides edit rights. If the current user
            // isn't a participant, this is null and every field comes out disabled.
            ReviewParticipant currentParticipant = ReviewItems?.FirstOrDefault(p => currentUser.id.Equals(p.user.id));

            foreach (var customFieldSettings in participantCustomFieldSettings)
            {
                // Fields follow the template's order. A field the participant has no value for is
                // skipped, and so is every field when the participant has no value list at all.
                var customFieldSettingsTarget = participant.customFieldValue?.Find(cfst => cfst.customFieldTitle.Equals(customFieldSettings.title));
                if (customFieldSettingsTarget == null)
                    continue;

                string userLogin = GetUserLoginById(participant.user.id);
                // A participant whose login can't be resolved, even after reloading the user list,
                // gets no fields.
                if (string.IsNullOrEmpty(userLogin))
                    continue;

                bool isEnabled = IsCustomFieldEnabled(customFieldSettings, currentParticipant, participant.user.id);
                var customFieldDescription = new CustomFieldDescription(customFieldSettings, customFieldSettingsTarget.customFieldValue, userLogin, isEnabled);
                customFieldDescriptions.Add(customFieldDescription);
            }

            return customFieldDescriptions;
        }
        
        private bool IsCustomFieldEnabled(CustomFieldSettings customFieldSettings, ReviewParticipant currentParticipant, int targetUserId)
        {
            if (currentParticipant == null)
            {
                return false;
            }

            bool isOwner = currentParticipant.user.id == targetUserId;
            Role role = ApiUtils.GetRoleBySystemName(currentParticipant.role.systemName);
            bool isMember = role == Role.Member;
            bool isAuthor = role == Role.Author;

            // Example: with OwnerAuthor, an Author editing another participant's field gets true,
            // and a Member editing their own field also gets true through isOwner. Any unlisted
            // setting gives false.
            switch (customFieldSettings.customFieldModifyRole)
            {
                case CustomFieldModifyRole.Anyone:
                    return true;
                case CustomFieldModifyRole.Owner:
                    return isOwner;
                case CustomFieldModifyRole.Moderator:
                    return isMember;
                case CustomFieldModifyRole.Author:
                    return isAuthor;
                case CustomFieldModifyRole.MemberModerator:
                    return isMember || isAuthor;
                case CustomFieldModifyRole.OwnerModerator:
                    return isMember || isOwner;
                case CustomFieldModifyRole.OwnerAuthor:
                    return isAuthor || isOwner;
                default:
                    return false;
            }
        }

        private string GetUserLoginById(int id)
        {
            // A miss forces one full reload of the user list and a second lookup, so each unknown
            // id triggers a forced reload. A user still missing after that yields an empty string.
            UserInfo user = AllUsers?.FirstOrDefault(ui => ui.id.Equals(id));
            if (user == null)
            {
                UpdateAllUsers(true);
                user = AllUsers?.FirstOrDefault(ui => ui.id.Equals(id));
            }

            if (user != null)
            {
                return user.login;
            }

            return string.Empty;
        }
        #endregion
    }
}
