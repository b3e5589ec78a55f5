/*
 * Binds the conversation view model to a review's overall conversation, which has no line. The
 * caption is fixed to "Overall". Each action passes only the review id and the default file
 * version to the matching overall call on the review service, then calls Invalidate.
 */
using System.Collections.Generic;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.VisualStudio.CodeEditor {
    public class OverallConversationControlViewModel : BaseConversationControlViewModel {
        public OverallConversationControlViewModel(int defaultFileVersion, Conversation _conversation, ConversationProvider _conversationProvider)
            : base(defaultFileVersion, _conversation, _conversationProvider) {
            ConversationCaption = "Overall";
        }

        public override void AcceptChat() {
            // Accept and mark-read run their base checks first, which show any refusal reason;
            // comment and defect creation call the server directly.
            if (!CanAcceptChat(true))
                return;

            Server.ReviewService.AcceptOverallConversation(DataModel.ReviewId, null, this.DefaultFileVersion);
            Invalidate();
        }

        public override void MarkChatAsRead() {
            if (!CanMarkChatAsRead(true))
                return;

            Server.ReviewService.MarkOverallConversationRead(DataModel.ReviewId, null, this.DefaultFileVersion);
            Invalidate();
        }

        public override void CreateComment(string comment) {
            Server.ReviewService.CreateOverallComment(DataModel.ReviewId, DefaultFileVersion, null, comment);
            Invalidate();
        }

        public override int CreateDefect(string defectDescription) {
            var customFieldValues = new List<CustomField>();
            // The same field copying as the line version; clearing DefectCustomFields makes the
            // next UpdateData reload the fields from the template.
            foreach (var cf in DefectCustomFields) {
                var customField = new CustomField();
                customField.name = cf.title;
                customField.value = cf.Values;
                customFieldValues.Add(customField);
            }
            DefectCustomFields.Clear();

            int newDefectId = Server.ReviewService.CreateOverallDefect(DataModel.ReviewId, DefaultFileVersion, null, defectDescription, customFieldValues);
            Invalidate();
            // Returns the id the server assigns to the new defect.
            return newDefectId;
        }
    }
}
