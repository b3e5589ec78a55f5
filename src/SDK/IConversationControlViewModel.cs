using RalneRex.Collaborator.Api.Json.Review;

namespace RalneRex.Collaborator.SDK
{
    /// <summary>
    /// IConversationControlViewModel interface.
    /// </summary>
    public interface IConversationControlViewModel : IChatViewModel
    {
        /// <summary>
        /// Gets/sets the number of opened defects in presented chat
        /// </summary>
        int OpenedDefectsCount { get; set; }

        /// <summary>
        /// Gets/sets the number of fixed defects in presented chat
        /// </summary>
        int FixedDefectsCount { get; set; }

        /// <summary>
        /// Gets/sets the number of comments in presented chat
        /// </summary>
        int CommentsCount { get; set; }

        /// <summary>
        /// Gets/sets default line number in the code (click on plus creates new defect for this line)
        /// </summary>
		int DefaultLineNumber { get; set; }

        /// <summary>
        /// Gets/sets a string representation of ConversationProvider
        /// </summary>
        string ConversationCaption { get; set; }

        /// <summary>
        /// Gets/sets Conversation object associated with this view model
        /// </summary>
        Conversation Conversation { get; set; }

        /// <summary>
        /// Gets/sets Conversation provider that provides Conversation object for this view model
        /// </summary>
        ConversationProvider ConversationProvider { get; set; }
    }
}
