/*
 * Represents one row of the materials table. The parameterless constructor makes a directory row.
 * The other constructor makes a file row with line counts, status, conversations and notes. A file
 * row built with a view model sends every change to Notes to the server as a file annotation and
 * then invalidates that view model. Equals compares row content so the view model can tell whether
 * a rebuilt table differs from the displayed one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RalneRex.Collaborator.Api.Json.Client;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.User;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Materials
{
    public class ChangelistItem
    {
        private ReviewBaseViewModel _viewModel = null;
        /// <summary>
        /// This version id is passed to SetFileAnnotation whenever Notes changes; the view model
        /// sets it from the file's latest version id, the same value it puts in FileId.
        /// </summary>
        private int _vesionId = 0;

        public ChangelistItem()
        {
            IsDirectory = true;
        }


        /// <summary>
        /// Notes is assigned before _viewModel is set, so the setter still sees a null view model
        /// and the initial annotation stays local instead of being sent back to the server.
        /// </summary>
        public ChangelistItem(string notes, int vesionId, ReviewBaseViewModel viewModel)
        {
            IsDirectory = false;
   
            Notes = notes;
            _viewModel = viewModel;
            _vesionId = vesionId;
        }

        public int ReviewId { get; set; }
        public int FileId { get; set; }
        public int Level { get; set; }
        public bool IsAlternate { get; set; }
        public bool IsDirectory { get; private set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public int AddedLinesCount { get; set; }
        public int ChangedLinesCount { get; set; }
        public int DeletedLinesCount { get; set; }
        public ChangeType ChangeType { get; set; }
        public int ReworkCount { get; set; }
        public string Status { get; set; }
        private string _notes = string.Empty;
        public string Notes
        {
            get
            {
                return _notes;
            }
		    set
            {
		        // Assigning the current value again does nothing: no server call and no
		        // Invalidate.
		        if (!string.Equals(_notes, value))
		        {
		            _notes = value;
		            if (_viewModel != null)
		            {
		                var reviewService = _viewModel.Server.ReviewService;
		                // Error display is switched on only for this one call. The finally block
		                // turns it off even when SetFileAnnotation throws; in that case the
		                // exception propagates, Invalidate is skipped and _notes already holds the
		                // new value.
		                reviewService.Log.IsShowErrorMessage = true;
		                try
		                {
		                    reviewService.SetFileAnnotation(_viewModel.DataModel.ReviewId, _vesionId, null,
		                                                    _notes);
		                }
		                finally
		                {
		                    reviewService.Log.IsShowErrorMessage = false;
		                }

		                _viewModel.Invalidate();
		            }
		        }
            }
        }

        public List<ConversationSummary> Conversations { get; set; }

        public ObservableCollection<Contributor> Participants { get; set; }

        /// <summary>
        /// Compares line counts, rework count, Notes and Status, plus only the counts of
        /// conversations and participants. Name, Level, FileId and ChangeType are not compared, so
        /// two rows for different files with equal figures are treated as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType()) return false;
            var item = (ChangelistItem)obj;
            if (AddedLinesCount != item.AddedLinesCount) return false;
            if (ChangedLinesCount != item.ChangedLinesCount) return false;
            if (DeletedLinesCount != item.DeletedLinesCount) return false;
            if (ReworkCount != item.ReworkCount) return false;
            if (!String.Equals(Notes, item.Notes)) return false;
            if (!String.Equals(Status, item.Status)) return false;
            if (!CompareConversations(item)) return false;
            if (!CompareParticipants(item)) return false;
            return true;
        }

        /// <summary>
        /// When both lists exist, only their counts are compared. Otherwise the result is true only
        /// when both are null; for example, null against an empty collection returns false.
        /// </summary>
        private bool CompareParticipants(ChangelistItem objToCompare)
        {
         if(Participants != null && objToCompare.Participants != null) 
            return Participants.Count == objToCompare.Participants.Count;
           else
            return (Participants == objToCompare.Participants);
        }

        private bool CompareConversations(ChangelistItem objToCompare)
        {
            if (Conversations != null && objToCompare.Conversations != null)
                return Conversations.Count == objToCompare.Conversations.Count;
            else
                return (Conversations == objToCompare.Conversations);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
