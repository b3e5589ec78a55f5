using System.Collections.ObjectModel;

namespace RalneRex.Collaborator.SDK
{
    /// <summary>
    /// Chat interface.
    /// </summary>
    public interface IChatViewModel : IDefectsViewModel
    {
        /// <summary>
        /// Returns a collection of comments
        /// </summary>
        ObservableCollection<CommentTableItem> CommentList { get; set; }

        /// <summary>
        /// Checks if chat can be accepted.
        /// </summary>
        /// <param name="showError">True if displays error messages in a message box if chat cannot be accepted.</param>
        /// <returns>Returns true if chat can be accepted.</returns>
        bool CanAcceptChat(bool showError);

        /// <summary>
        /// Checks if chat can be marked as read.
        /// </summary>
        /// <param name="showError">True if displays error messages in a message box if chat cannot be marked as read.</param>
        /// <returns>Returns true if chat can be marked as read.</returns>
        bool CanMarkChatAsRead(bool showError);

        /// <summary>
        /// Checks if the description of a defect is valid.
        /// </summary>
        /// <param name="description">The description of a defect.</param>
        /// <param name="showError">True if displays error messages in a message box if `description` is not valid.</param>
        /// <returns>Returns true if defect description is valid.</returns>
        bool IsValidDefectDescription(string description, bool showError);

        /// <summary>
        /// Checks if a comment can be created.
        /// </summary>
        /// <param name="comment">A comment string.</param>
        /// <param name="showError">True if displays error messages in a message box if comment cannot be created.</param>
        /// <returns>Returns true if comment can be created.</returns>
        bool CanCreateComment(string comment, bool showError);

        /// <summary>
        /// Checks if a defect can be created.
        /// </summary>
        /// <param name="defectDescription">A defect description.</param>
        /// <param name="showError">True if displays error messages in a message box if defect cannot be created.</param>
        /// <returns>Returns true if defect can be created.</returns>
        bool CanCreateDefect(string defectDescription, bool showError);

        /// <summary>
        /// Accepts chat.
        /// </summary>
        void AcceptChat();

        /// <summary>
        /// Marks chat as read.
        /// </summary>
        void MarkChatAsRead();

        /// <summary>
        /// Creates comment.
        /// </summary>
        /// <param name="comment">Comment string.</param>
        void CreateComment(string comment);

        /// <summary>
        /// Creates a defect.
        /// </summary>
        /// <param name="defectDescription">Defect description.</param>
        /// <returns>The ID of the defect.</returns>
        int CreateDefect(string defectDescription);
    }
}
