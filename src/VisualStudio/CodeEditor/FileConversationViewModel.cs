/*
 * Keeps the review conversations for one file version: an overall conversation plus one per
 * commented line. `Lines` combines them, with slot 0 for the overall entry and slots 1..n holding
 * the same per-line objects as `ConversationsByLine`, in the same order. Setting `FileVersion`
 * fetches the review file and rebuilds the entries. `Update` refetches and then applies the data
 * on the UI dispatcher. It does nothing until `FileVersion` has created the overall entry.
 */
#region

using System;
using System.Collections.ObjectModel;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.VisualStudio.Utils;
using Version = RalneRex.Collaborator.Api.Json.Review.Version;
using Action = System.Action;

#endregion

namespace RalneRex.Collaborator.VisualStudio.CodeEditor
{
  public class FileConversationViewModel : ReviewBaseViewModel
  {
    private IConversationControlViewModel _overallConversation;
    private ObservableCollection<IConversationControlViewModel> _conversationsByLine = new ObservableCollection<IConversationControlViewModel>();
    private ObservableCollection<IConversationControlViewModel> _conversations = new ObservableCollection<IConversationControlViewModel>();
    private int _fileVersion;

    public FileConversationViewModel() : base(false)
    {
    }

    /// <summary>
    /// Per-line entries are cleared first while slot 0 still exists, then the overall entry, then
    /// whatever remains in `Lines`.
    /// </summary>
    protected override void DoDispose()
    {
      ClearConversationsByLine();
      ClearOverallConversation();
      _conversations.Clear();
      base.DoDispose();
    }

    /// <summary>
    /// The fetch runs on the calling thread. Only the changes to the bound collections are posted
    /// through BeginInvoke, because WPF-bound ObservableCollections must change on the UI thread.
    /// EndUpdate runs in finally, so a failed apply still releases the update state.
    /// </summary>
    protected override void Update()
    {
      var reviewService = Server.ReviewService;
      var conversations = reviewService.GetReviewFile(DataModel.ReviewId, FileVersion);
      System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                  {
                                    if (BeginUpdate())
                                    {
                                      try
                                      {
                                        if (_overallConversation != null)
                                        {
                                          UpdateOverallConversation(conversations);
                                          UpdateConversationsByLine(conversations);
                                        }
                                      }
                                      finally
                                      {
                                        EndUpdate();
                                      }
                                    }
                                  })
      );
    }

    /// <summary>
    /// The overall property and slot 0 can be separate instances, because the FileVersion setter
    /// creates them separately, so each one is disposed. Slot 0 is set to null rather than removed,
    /// so the per-line entries keep indexes 1..n.
    /// </summary>
    private void ClearOverallConversation()
    {
      if (_overallConversation != null)
      {
        _overallConversation.Dispose();
        _overallConversation = null;
      }
      if (_conversations != null && _conversations.Count > 0)
      {
        _conversations[0].Dispose();
        _conversations[0] = null;
      }
    }

    private void UpdateOverallConversation(ReviewFile reviewFile)
    {
      if (reviewFile == null)
        return;
      _overallConversation.Conversation = reviewFile.overallConversation;
      _conversations[0].Conversation = reviewFile.overallConversation;
    }

    /// <summary>
    /// Disposes the per-line models, then drops every `Lines` entry after slot 0 by removing index
    /// 1 repeatedly. For example, with 4 entries, indexes 1 to 3 are disposed, then RemoveAt(1)
    /// runs three times, leaving only slot 0.
    /// </summary>
    private void ClearConversationsByLine()
    {
      {
        foreach (var conversation in _conversationsByLine)
        {
          conversation.Dispose();
        }
        _conversationsByLine.Clear();
      }
      int count;
      {
        for (var i = 1; i < _conversations.Count; i++)
          _conversations[i].Dispose();
        count = _conversations.Count;
      }
      for (var i = 1; i < count; i++)
        _conversations.RemoveAt(1);
    }

    /// <summary>
    /// When the count of per-line conversations changes, all per-line models are rebuilt and
    /// ItemsCountChangesEvent is raised. When it stays the same, the existing models are updated in
    /// place by index.
    /// </summary>
    private void UpdateConversationsByLine(ReviewFile reviewFile)
    {
      if (reviewFile == null)
        return;
      if (reviewFile.conversations.Count != ConversationsByLine.Count)
      {
        ClearConversationsByLine();
        Version otherVer;
        Version diffVer;
        VSNavigatorHelper.GetVersionsFromReviewFile(reviewFile, out diffVer, out otherVer);
        foreach (var conversation in reviewFile.conversations)
        {
          // Each line model gets the id of the version returned in `otherVer`, along with the
          // whole review file.
          var conversationControlViewModel = new LineConversationControlViewModel(otherVer.id, conversation, reviewFile);
          conversationControlViewModel.BaseDataModel = DataModel;
          ConversationsByLine.Add(conversationControlViewModel);
          _conversations.Add(conversationControlViewModel);
        }
        if (ItemsCountChangesEvent != null)
          ItemsCountChangesEvent(this, EventArgs.Empty);
      }
      else
      {
        for (var i = 0; i < reviewFile.conversations.Count; i++)
        {
          var conversation = reviewFile.conversations[i];
          ConversationsByLine[i].Conversation = conversation;
          // The +1 skips the overall entry. For example, conversation i=2 goes to
          // ConversationsByLine[2] and Lines[3].
          _conversations[i + 1].Conversation = conversation;
        }
      }
    }

    /// <summary>
    /// The setter also puts the value into slot 0 of `Lines`, adding the slot if the list is empty,
    /// so both views start with the same object.
    /// </summary>
    public IConversationControlViewModel OverallConversation
    {
      get
      {
        return _overallConversation;
      }
      set
      {
        SetProperty(ref _overallConversation, value, "OverallConversation");
        if (_conversations.Count == 0)
          _conversations.Add(value);
        else
          _conversations[0] = value;
      }
    }

    public ObservableCollection<IConversationControlViewModel> ConversationsByLine
    {
      get
      {
        return _conversationsByLine;
      }
      set
      {
        SetProperty(ref _conversationsByLine, value, "ConversationsByLine");
      }
    }

    public ObservableCollection<IConversationControlViewModel> Lines
    {
      get
      {
        return _conversations;
      }
      set
      {
        SetProperty(ref _conversations, value, "Lines");
      }
    }

    /// <summary>
    /// Fetches synchronously and replaces the overall entry and slot 0 with new models. It then
    /// reuses or rebuilds the per-line models depending on whether their count matches the new
    /// file.
    /// </summary>
    public int FileVersion
    {
      get
      {
        return _fileVersion;
      }
      set
      {
        _fileVersion = value;
        var conversations = Server.ReviewService.GetReviewFile(DataModel.ReviewId, _fileVersion);
        ClearOverallConversation();
        Version diffVer;
        Version otherVer;
        VSNavigatorHelper.GetVersionsFromReviewFile(conversations, out diffVer, out otherVer);
        OverallConversation = new OverallConversationControlViewModel(otherVer.id, conversations.overallConversation, conversations);
        OverallConversation.BaseDataModel = DataModel;
        if (_conversations.Count == 0) {
          _conversations.Add(new OverallConversationControlViewModel(otherVer.id, conversations.overallConversation, conversations));
          _conversations[0].BaseDataModel = DataModel;
          OverallConversation = new OverallConversationControlViewModel(otherVer.id, conversations.overallConversation, conversations);
          OverallConversation.BaseDataModel = DataModel;
        }
        else {
          _conversations[0] = new OverallConversationControlViewModel(otherVer.id, conversations.overallConversation, conversations);
          _conversations[0].BaseDataModel = DataModel;
        }
        UpdateConversationsByLine(conversations);
      }
    }

    /// <summary>
    /// Raised only when the per-line list is rebuilt because its count changed.
    /// </summary>
    public event EventHandler ItemsCountChangesEvent;
  }
}
