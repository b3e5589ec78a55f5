/*
 * Data holders for one row of the custom-field grid: an item's id and its field values in column
 * order, plus a participant subclass that adds the full name and login.
 */
using System.Collections.Generic;

namespace RalneRex.Collaborator.ReviewSummaryEditor.ParticipantCustomFields
{
    public class ItemCustomFields
    {
        public int ItemId
        {
            get;
            set;
        }

        public List<string> CustomFieldValues
        {
            get;
            set;
        }
    }

    public class ParticipantCustomFields : ItemCustomFields
    {
        public string ParticipantFullName
        {
            get;
            set;
        }

        public string ParticipantLogin
        {
            get;
            set;
        }
    }
}
