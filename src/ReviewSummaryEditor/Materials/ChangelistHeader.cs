/*
 * Holds the plain text fields shown above a changelist; the view model sets Date to formatted text
 * and Author to semicolon-joined names.
 */
namespace RalneRex.Collaborator.ReviewSummaryEditor.Materials
{
    public class ChangelistHeader
    {
        public string Source { get; set; }
        public string Name { get; set; }
        public string Author { get; set; }
        public string Date { get; set; }
        public string Description { get; set; }
    }
}
