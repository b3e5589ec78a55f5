/*
 * Produces the deadline status text: the required-deadline resource label when no date is set,
 * otherwise an empty string.
 */
using System;

namespace RalneRex.Collaborator.ReviewSummaryEditor
{
    public class ReviewDeadlineHelper
    {
        public static string GetStatusText(DateTime? dealineDate, int deadlineDays)
        {
            if (!dealineDate.HasValue)
            {
                return Resources.c_label_DeadlineIsRequired;
            }
            return String.Empty;
        }
    }
}
