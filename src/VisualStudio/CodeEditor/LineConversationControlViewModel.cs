/*
 * Binds the conversation view model to one source line of one file version. The line number comes
 * either from the conversation's locators or straight from the caller. Each action sends that line
 * and the default file version to the review service and then calls Invalidate.
 */
using System.Collections.Generic;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.VisualStudio.CodeEditor {
    public class LineConversationControlViewModel : BaseConversationControlViewModel {
        private int _lineNumber;

        public LineConversationControlViewModel(int fileVersion, Conversation conversation, ConversationProvider conversationProvider)
            : base(fileVersion, conversation, conversationProvider) {

            // Without a conversation the caption stays unset and the line stays 0 until the second
            // constructor assigns it.
            if (conversation != null) {
                Locator locator;
                // The line comes from the locator found for this version; originLocator is used
                // only when no such locator exists.
                _lineNumber = conversation.originLocator.lineNumber;
                if (GetFileLocator(out locator)) {
                    ConversationCaption = ApiUtils.GetLocationDisplayString(locator, null);
                    _lineNumber = locator.lineNumber;
                }
            }
        }

        public LineConversationControlViewModel(int fileVersion, ConversationProvider conversationProvider, int lineNumber)
            : this(fileVersion, null, conversationProvider) {

            _lineNumber = lineNumber;
        }


        public int LineNumber {
            get {
                return _lineNumber;
            }
        }

        public override void AcceptChat() {
            // Nothing is sent when the check fails; the check has already shown its message box.
            if (!CanAcceptChat(true))
                return;

            Server.ReviewService.AcceptLine(DataModel.ReviewId, null, DefaultFileVersion, _lineNumber);
            Invalidate();
        }

        public override void MarkChatAsRead() {
            if (!CanMarkChatAsRead(true))
                return;

            Server.ReviewService.MarkLineRead(DataModel.ReviewId, null, DefaultFileVersion, _lineNumber);
            Invalidate();
        }

        public override void CreateComment(string comment) {
            Server.ReviewService.CreateLineComment(DataModel.ReviewId, this.DefaultFileVersion, null, _lineNumber, comment);
            Invalidate();
        }

        public override int CreateDefect(string defectDescription) {
            // Each field's title and Values are copied into a CustomField. DefectCustomFields is
            // then cleared, so the next UpdateData reloads it from the template.
            var customFieldValues = new List<CustomField>();
            foreach (var cf in DefectCustomFields) {
                var customField = new CustomField();
                customField.name = cf.title;
                customField.value = cf.Values;
                customFieldValues.Add(customField);
            }
            DefectCustomFields.Clear();

            int newDefectId = Server.ReviewService.CreateLineDefect(DataModel.ReviewId, DefaultFileVersion, null, _lineNumber, defectDescription, customFieldValues);
            Invalidate();
            // Returns the id the server assigns to the new defect.
            return newDefectId;
        }
    }
}
