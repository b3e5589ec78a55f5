/*
 * Feeds the review summary's overall conversation and defect log entries into the shared
 * conversation view model. Commenting, chat and defect creation are left as no-ops.
 */
using System.Collections.Generic;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.VisualStudio.CodeEditor;

namespace RalneRex.Collaborator.ReviewSummaryEditor.DefectLog
{
	public class DefectLogViewModel : BaseConversationControlViewModel
	{
		public DefectLogViewModel() : base(-1, null, null)
		{
		}

		protected override void Update()
		{
			// Provider and conversation are set under the update lock; if the summary is null the
			// method returns before base.Update, and the finally block still releases the lock.
			IsUpdateDataLocked = true;
			try
			{
				ConversationProvider = DataModel.ReviewSummary;
				if (ConversationProvider == null)
					return;
				Conversation = ConversationProvider.overallConversation;

			}
			finally
			{
				IsUpdateDataLocked = false;
			}
			
			base.Update();
		}

		protected override List<DefectSummary> GetAllDefects()
		{
			List<DefectSummary> defects = new List<DefectSummary>();
			
			if (DataModel.ReviewSummary != null)
			{
				
				foreach (var item in DataModel.ReviewSummary.defectLogEntrys)
				{
					defects.Add(item.defectSummary);
				}
			}
			return defects;
		}

		public override void AcceptChat() { }

		public override void MarkChatAsRead() { }

		public override void CreateComment(string comment) { }

		public override int CreateDefect(string defectDescription) { return 0; }
	}
}
