/*
 * A display row for one checklist item, adding its title and checked state to the inherited custom
 * field values.
 */
using RalneRex.Collaborator.ReviewSummaryEditor.ParticipantCustomFields;

namespace RalneRex.Collaborator.ReviewSummaryEditor.ChecklistCustomFields
{
    public class ChecklistItemCustomFields : ItemCustomFields
    {
        public string ItemTitle { get; set; }

        public bool ItemState { get; set; }
    }
}
