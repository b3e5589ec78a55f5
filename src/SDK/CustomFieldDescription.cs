/*
 * Extends a custom field's settings with the values, user and state that one defect holds for it,
 * and turns them into a CustomField for sending. Replacing Values raises a property-changed
 * notification whose event args carry a snapshot built by GetChangedField at that moment. Setting
 * ErrorMessage marks the field as needing an update.
 */
using System.Collections.Generic;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.SystemAdmin;

namespace RalneRex.Collaborator.SDK
{
    /// <summary>
    /// This class used for define additional custom fields for defect
    /// </summary>
    public class CustomFieldDescription : CustomFieldSettings
    {
        /// <summary>
        /// Compared by reference in the setter, so changing the list's contents in place raises no
        /// notification.
        /// </summary>
        private List<string> _values;
        private int _checklistItemId;
        private bool _isUpdateNeeded;
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string _errorMessage = string.Empty;

        #region public properties

        public List<string> Values
        {
            get { return _values; }
            set
            {
                // Fires only when a different list object is assigned; assigning the same list
                // again is silent. In the constructor, a non-null values list raises the event
                // during construction.
                if (_values != value)
                {
                    _values = value;
                    CustomFieldChangedEventArgs eventArgs = new CustomFieldChangedEventArgs(this, "Values");
                    base.NotifyPropertyChanged(eventArgs);
                }
            }
        }

        public string User { get; }

        public bool IsEnabled { get; set; }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;                
                // Any assignment, even of the same or an empty message, sets IsUpdateNeeded;
                // nothing in this class clears it.
                IsUpdateNeeded = true;
            }
        }

        public int ChecklistItemId
        {
            get { return _checklistItemId; }
            set
            {
                _checklistItemId = value;
            }
        }

        public bool IsUpdateNeeded
        {
            get { return _isUpdateNeeded; }
            set
            {
                _isUpdateNeeded = value;
            }
        }

        #endregion

        #region constructors
        public CustomFieldDescription()
        {            
        }

        /// <summary>
        /// A CustomFieldDescription is itself a CustomFieldSettings, so the old object supplies the
        /// settings as well as its values, user and enabled flag; the values list is shared, not
        /// copied. Copying ErrorMessage afterwards also sets IsUpdateNeeded on the new object.
        /// </summary>
        public CustomFieldDescription(CustomFieldDescription oldCustomField)
            : this(oldCustomField, oldCustomField.Values, oldCustomField.User, oldCustomField.IsEnabled)
        {
            ErrorMessage = oldCustomField.ErrorMessage;
        }

        public CustomFieldDescription(CustomFieldSettings settings, List<string> values, string user,
            bool isEnabled = true)
        {
            customFieldType = settings.customFieldType;
            defaultValue = settings.defaultValue;
            description = settings.description;
            isRequired = settings.isRequired;
            items = settings.items;
            maximumLength = settings.maximumLength;
            minimumLength = settings.minimumLength;
            title = settings.title;
            visiblePhases = settings.visiblePhases;
            // User is get-only, so only the constructors can set it; the parameterless constructor
            // leaves it null.
            User = user;
            Values = values;
            customFieldModifyRole = settings.customFieldModifyRole;
            IsEnabled = isEnabled;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Passes the Values list itself, so the result reflects later changes made to that same
        /// list.
        /// </summary>
        public CustomField GetChangedField()
        {
            return new CustomField()
            {
                name = title,
                user = User,
                value = Values,
                reviewChecklistItemId = ChecklistItemId
            };
        }
        #endregion
    }

    public class CustomFieldChangedEventArgs : System.ComponentModel.PropertyChangedEventArgs
    {
        private CustomField _changedField;
        private CustomFieldDescription _customFieldDescription;
        #region constructors
        public CustomFieldChangedEventArgs(CustomFieldDescription customFieldDescription, string propertyName)
            : base(propertyName)
        {
            _customFieldDescription = customFieldDescription;
            // Built when the event args are constructed, so ChangedField captures name, user and
            // checklist id as they were when the event was raised.
            _changedField = _customFieldDescription.GetChangedField();
        }
        #endregion
        #region public properties
        public CustomField ChangedField
        {
            get
            {
                return _changedField;
            }
        }

        public CustomFieldDescription CustomFieldDescription
        {
            get
            {
                return _customFieldDescription;
            }
        }
        #endregion
    }
}
