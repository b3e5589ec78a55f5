// Stand-in for the review server client library's JSON model (RalneRex.Collaborator.Api.Json.*):
// the objects the server answers with and the requests the client sends, with the members the
// extension uses, spelled as it reads them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RalneRex.Collaborator.Api.Json.Group;
using RalneRex.Collaborator.Api.Json.SystemAdmin;
using RalneRex.Collaborator.Api.Json.User;

namespace RalneRex.Collaborator.Api.Json.User
{
    public class Contributor
    {
        public int id { get; set; }
        public string initials { get; set; }
    }

    public class UserInfo : Contributor
    {
        public string login { get; set; }
        public string fullName { get; set; }
        public string email { get; set; }
        public string guid { get; set; }
        public bool admin { get; set; }
        public bool enabled { get; set; } = true;
    }
}

namespace RalneRex.Collaborator.Api.Json.Group
{
    public class GroupDescription
    {
        public string guid { get; set; }
        public string title { get; set; }
        public bool enabled { get; set; } = true;
        public bool reviewPool { get; set; }
        public bool allowAssociateWithReviews { get; set; } = true;
    }

    public class GroupMemberDescription
    {
        public string guid { get; set; }
    }
}

namespace RalneRex.Collaborator.Api.Json.Client
{
    public enum AssignmentState
    {
        NOT_STARTED = 0,
        DISCUSSED = 1,
        WAITING_ANY = 2,
        WAITING_AUTHOR = 3,
        WAITING_FILE = 4,
        WAITING_POKE = 5,
        FINISHED = 6
    }

    public enum ChangeType
    {
        None = 0,
        Add = 1,
        Edit = 2,
        Delete = 3,
        SvnPropertyModified = 4,
        cBinary = 5
    }

    /// <summary>
    /// A defect is open, fixed, or tracked externally (rejected from the review); each state is
    /// spelled several ways by the client.
    /// </summary>
    public enum DefectState
    {
        OPEN = 0,
        DEFECT_STATE_OPEN = OPEN,
        DefectStateUnfixed = OPEN,
        FIXED = 1,
        DEFECT_STATE_FIXED = FIXED,
        DefectStateFixed = FIXED,
        EXTERNAL = 2,
        DEFECT_STATE_REJECTED = EXTERNAL,
        DefectStateExternalTrack = EXTERNAL
    }
}

namespace RalneRex.Collaborator.Api.Json.SystemAdmin
{
    public enum CustomFieldType
    {
        String = 0,
        Memo = 1,
        Select = 2,
        SingleValueList = 3,
        MultiValueList = 4
    }

    public enum CustomFieldModifyRole
    {
        Anyone = 0,
        Owner = 1,
        Moderator = 2,
        Author = 3,
        MemberModerator = 4,
        OwnerModerator = 5,
        OwnerAuthor = 6
    }

    /// <summary>
    /// A custom field as an administrator defines it in a review template.
    /// </summary>
    public class CustomFieldSettings : INotifyPropertyChanged
    {
        public string title { get; set; }
        public string description { get; set; }
        public CustomFieldType customFieldType { get; set; }
        public CustomFieldModifyRole customFieldModifyRole { get; set; }
        public List<string> items { get; set; } = new List<string>();
        public List<string> defaultValue { get; set; }
        public bool isRequired { get; set; }
        public int minimumLength { get; set; }
        public int maximumLength { get; set; }
        public List<string> visiblePhases { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }

    /// <summary>
    /// The values one custom field holds for a review, participant, checklist item or defect.
    /// </summary>
    public class CustomFieldSettingsTarget
    {
        public string customFieldTitle { get; set; }
        public List<string> customFieldValue { get; set; } = new List<string>();
    }

    public class RoleSettings
    {
        public string name { get; set; }
        public string systemName { get; set; }
        public bool requiredToSign { get; set; }
        public int minimumRequiredInReview { get; set; }
        public int maximumAllowedInReview { get; set; }
    }
}

namespace RalneRex.Collaborator.Api.Json.DiffViewer
{
    /// <summary>
    /// A pair of versions of one file to compare; compare type 1 is the change the version made.
    /// </summary>
    public class FilesCompareInformation
    {
        public int compareType { get; set; }
        public int previousVersionId { get; set; }
        public int currentVersionId { get; set; }
    }
}

namespace RalneRex.Collaborator.Api.Json.ReviewService
{
    using RalneRex.Collaborator.Api.Json.Review;

    /// <summary>
    /// Request to attach changelists to a review; the file contents come in a zip named by MD5.
    /// </summary>
    public class addFiles
    {
        public int reviewId { get; set; }
        public List<ChangelistDescriptor> changelists { get; set; }
        public bool skipIfExists { get; set; }
        public bool postCommit { get; set; }
    }

    /// <summary>
    /// The versions the server attached.
    /// </summary>
    public class addFilesResult : List<ChangedFileDescriptor>
    {
    }

    /// <summary>
    /// Request to change a review; members left null are not changed.
    /// </summary>
    public class editReview
    {
        public string title { get; set; }
        public DateTime? deadline { get; set; }
        public int? templateId { get; set; }
        public string groupGuid { get; set; }
        public string accessPolicy { get; set; }
        public List<CustomField> customFields { get; set; }
        public List<CustomField> participantCustomFields { get; set; }
        public List<CustomField> checklistItemCustomFields { get; set; }
    }
}

namespace RalneRex.Collaborator.Api.Json.Review
{
    public enum Action
    {
        UNKNOWN = 0,
        ADD = 1,
        EDIT = 2,
        CHANGED = EDIT,
        DELETE = 3,
        DELETED = DELETE,
        BRANCHED = 4
    }

    public enum Source
    {
        LOCAL = 0,
        FILE = 1,
        BASE = 2,
        scm = 3,
        localShelveset = 4
    }

    public enum ScmToken
    {
        NONE = 0,
        None = NONE,
        AUTO = 1,
        GIT = 2,
        Git = GIT,
        GitScm = GIT,
        HG = 3,
        Mercurial = HG,
        RTC = 4,
        Rtc = RTC,
        tfs = 5,
        TFS_v100 = tfs
    }

    /// <summary>
    /// Planning is also called composing; cancelled has two spellings. PHASE_ACTIVE stands for
    /// any phase that is not finished, cancelled or rejected.
    /// </summary>
    public enum ReviewPhase
    {
        PLANNING = 0,
        COMPOSING = PLANNING,
        ANNOTATING = 1,
        INSPECTING = 2,
        REWORK = 3,
        FINISHED = 4,
        CANCELLED = 5,
        CANCELED = CANCELLED,
        REJECTED = 6,
        PHASE_ACTIVE = 7
    }

    /// <summary>
    /// The role kinds; moderators are members, reviewer has two spellings.
    /// </summary>
    public enum Role
    {
        Author = 0,
        Reviewer = 1,
        reviewer = Reviewer,
        Member = 2,
        Moderator = Member,
        Observer = 3
    }

    public enum ReviewActivityType
    {
        ANY = 0,
        AUTHOR = 1,
        FILE = 2,
        POKE = 3
    }

    public enum LocatorType
    {
        review = 0,
        overall = 1,
        line = 2
    }

    public enum UserThreadState
    {
        Opened = 0,
        Closed = 1,
        Defect = 2,
        DefectFixed = 3,
        DefectVerified = 4
    }

    public enum CommentType
    {
        CommentTypeRegular,
        CommentTypeAccepted,
        CommentTypeAcceptReject,
        CommentTypeFileVersion,
        CommentTypeNewFileVersion,
        CommentTypeOpenDefect,
        CommentTypeOpenPriorityLowDefect,
        CommentTypeTrackedDefect,
        CommentTypeFixedDefect,
        CommentTypeRebuttedDefect,
        CommentTypeResolvedDefect,
        CommentTypeUnresolvedDefect,
        CommentTypeYes,
        CommentTypeNo,
        CommentTypeReviewStateApproved,
        CommentTypeReviewStateRejected
    }

    public enum PublishState
    {
        PUBLISHED = 0,
        DRAFT = 1
    }

    public enum DefectMarkType
    {
        MARK_FIXED,
        MARK_FIXED_NOT,
        MARK_EXTERNAL,
        MARK_PUSHED_BACK_FROM_EXTERNAL
    }

    public enum ArchiveOption
    {
        NORMAL = 0
    }

    public enum ReviewRemoteSystemType
    {
        Issue = 0
    }

    #region requests

    public class CommitInfo
    {
        public string scmId { get; set; }
        public string author { get; set; }
        public string comment { get; set; }
        public string date { get; set; }
        public string hostGuid { get; set; }
        public bool local { get; set; }
    }

    /// <summary>
    /// The version a changed file had before the change.
    /// </summary>
    public class PreviousVersionDescriptor
    {
        public Action action { get; set; }
        public Source source { get; set; }
        public string localPath { get; set; }
        public string scmPath { get; set; }
        public string scmVersionName { get; set; }
        public string md5 { get; set; }
        public CommitInfo commitInfo { get; set; }
    }

    public class VersionDescriptor
    {
        public Action action { get; set; }
        public Source source { get; set; }
        public string localPath { get; set; }
        public string scmPath { get; set; }
        public string scmVersionName { get; set; }
        public string md5 { get; set; }
        public PreviousVersionDescriptor baseVersion { get; set; }
    }

    public class ChangelistDescriptor
    {
        public ScmToken scmToken { get; set; }
        public List<string> scmConnectionParameters { get; set; }
        public string zipName { get; set; }
        public CommitInfo commitInfo { get; set; }
        public List<VersionDescriptor> versions { get; set; }
    }

    /// <summary>
    /// One version the server attached to the review.
    /// </summary>
    public class ChangedFileDescriptor
    {
        public int versionId { get; set; }
        public string path { get; set; }
        public string md5 { get; set; }
    }

    public class CustomField
    {
        public string name { get; set; }
        public List<string> value { get; set; }
        public string user { get; set; }
        public int reviewChecklistItemId { get; set; }
    }

    public class Assignment
    {
        public string user { get; set; }
        public Role role { get; set; }
        public string poolGuid { get; set; }
    }

    #endregion

    #region answers

    public class ActionItem
    {
        public int reviewId { get; set; }
        public string text { get; set; }
        public string reviewText { get; set; }
        public string roleText { get; set; }
        public string nextActionText { get; set; }
        public bool requiresUserAction { get; set; }
        public bool reviewNeedsCommit { get; set; }
    }

    public class Locator
    {
        public string type { get; set; }
        public int lineNumber { get; set; }
    }

    /// <summary>
    /// Where a conversation sits in one version of the file.
    /// </summary>
    public class VersionLocator
    {
        public int versionId { get; set; }
        public Locator locator { get; set; }
    }

    public class CommentSummary
    {
        public string text { get; set; }
        public string type { get; set; }
        public string publishState { get; set; }
        public string creationDate { get; set; }
        public UserInfo creator { get; set; }
        public bool markedRead { get; set; }
    }

    public class DefectSummary
    {
        public int defectId { get; set; }
        public string text { get; set; }
        public string state { get; set; }
        public string externalName { get; set; }
        public string creationDate { get; set; }
        public UserInfo creator { get; set; }
        public List<CustomFieldSettingsTarget> customFieldValue { get; set; } = new List<CustomFieldSettingsTarget>();
    }

    public class Conversation
    {
        public Locator originLocator { get; set; }
        public List<VersionLocator> locators { get; set; } = new List<VersionLocator>();
        public List<CommentSummary> comments { get; set; } = new List<CommentSummary>();
        public List<DefectSummary> defects { get; set; } = new List<DefectSummary>();
        public string whyNotAllowedToAccept { get; set; }
    }

    /// <summary>
    /// Something that holds conversations: the review itself or one of its files.
    /// </summary>
    public class ConversationProvider
    {
        public Conversation overallConversation { get; set; }
        public string whyNotAllowedToCreateComment { get; set; }
        public string whyNotAllowedToCreateDefect { get; set; }
        public string whyNotAllowedToMarkRead { get; set; }
    }

    public class ParticipantState
    {
        public int reviewParticipantId { get; set; }
        public string state { get; set; }
    }

    public class ConversationSummary
    {
        public Locator locator { get; set; }
        public string state { get; set; }
        public bool unread { get; set; }
        public List<ParticipantState> participantStates { get; set; } = new List<ParticipantState>();
    }

    public class Version
    {
        public int id { get; set; }
        public string path { get; set; }
        public string md5 { get; set; }
    }

    public class ReviewFile : ConversationProvider
    {
        public int reviewId { get; set; }
        public string name { get; set; }
        public int defaultVersionId { get; set; }
        public List<Version> versions { get; set; } = new List<Version>();
        public List<Conversation> conversations { get; set; } = new List<Conversation>();
    }

    public class ReviewSummaryFile
    {
        public string path { get; set; }
        public string changeType { get; set; }
        public int latestVersionId { get; set; }
        public string annotation { get; set; }
        public int linesAdded { get; set; }
        public int linesModified { get; set; }
        public int linesDeleted { get; set; }
        public int numReworks { get; set; }
        public string statusText { get; set; }
        public List<ConversationSummary> conversationSummarys { get; set; } = new List<ConversationSummary>();
    }

    public class ConsolidatedChangelist
    {
        public string name { get; set; }
        public string date { get; set; }
        public string description { get; set; }
        public List<string> authors { get; set; } = new List<string>();
        public List<ReviewSummaryFile> reviewSummaryFiles { get; set; } = new List<ReviewSummaryFile>();
    }

    public class ScmMaterials
    {
        public string id { get; set; }
        public string displayName { get; set; }
        public ConsolidatedChangelist consolidatedChangelist { get; set; }
    }

    public class DefectLogEntry
    {
        public DefectSummary defectSummary { get; set; }
        public string filePath { get; set; }
        public int fileVersionId { get; set; }
        public int originalFileVersionId { get; set; }
        public Locator locator { get; set; }
        public Locator originLocator { get; set; }
    }

    public class CreateGroupRequest
    {
        public string guid { get; set; }
        public string title { get; set; }
    }

    public class ReviewParticipant
    {
        public UserInfo user { get; set; }
        public CreateGroupRequest poolGroup { get; set; }
        public RoleSettings role { get; set; }
        public string displayName { get; set; }
        public string assignmentState { get; set; }
        public List<CustomFieldSettingsTarget> customFieldValue { get; set; } = new List<CustomFieldSettingsTarget>();
        public string whyNotAllowedToPoke { get; set; }
        public string whyNotAllowedToRemove { get; set; }
        public string whyNotAllowedToTake { get; set; }
    }

    public class ReviewChecklistItem
    {
        public int id { get; set; }
        public int reviewId { get; set; }
        public string title { get; set; }
        public bool @checked { get; set; }
        public UserInfo userInfo { get; set; }
        public string dateModified { get; set; }
        public List<CustomFieldSettingsTarget> customFieldValue { get; set; } = new List<CustomFieldSettingsTarget>();
    }

    public class ReviewTemplate
    {
        public int id { get; set; }
        public string name { get; set; }
        public bool active { get; set; } = true;
        public bool remoteSystemLinksEnabled { get; set; }
        public List<RoleSettings> roles { get; set; } = new List<RoleSettings>();
        public List<CustomFieldSettings> reviewCustomFields { get; set; } = new List<CustomFieldSettings>();
        public List<CustomFieldSettings> participantCustomFields { get; set; } = new List<CustomFieldSettings>();
        public List<CustomFieldSettings> checklistCustomFields { get; set; } = new List<CustomFieldSettings>();
        public List<CustomFieldSettings> defectCustomFields { get; set; } = new List<CustomFieldSettings>();
    }

    public class ReviewGeneralInfo
    {
        public string title { get; set; }
        public string creationDate { get; set; }
        public string completionDate { get; set; }
        public GroupDescription group { get; set; }
        public ReviewTemplate reviewTemplate { get; set; }
        public string reviewAccess { get; set; }
        public List<CustomFieldSettingsTarget> customFieldValue { get; set; } = new List<CustomFieldSettingsTarget>();
        public string whyNotAllowedToCancel { get; set; }
        public string whyNotAllowedToUncancel { get; set; }
        public string whyNotAllowedToReject { get; set; }
        public bool isAllowedArchiveReviewInAnyPhase { get; set; }
    }

    public class ReviewMovingOn
    {
        public ReviewPhase phase { get; set; }
        public bool authorRole { get; set; }
        public string whyNotAllowedToAnnotate { get; set; }
        public Dictionary<string, string> whyNotAllowedToFinish { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> whyNotAllowedToWait { get; set; } = new Dictionary<string, string>();
        public bool needsSignatures { get; set; }
        public string signatureStatus { get; set; }
    }

    public class ReviewSummary : ConversationProvider
    {
        public int reviewId { get; set; }
        public string name { get; set; }
        public ReviewGeneralInfo generalInfo { get; set; }
        public ReviewMovingOn reviewMovingOn { get; set; }
        public List<ReviewParticipant> reviewParticipants { get; set; } = new List<ReviewParticipant>();
        public List<ScmMaterials> scmMaterials { get; set; } = new List<ScmMaterials>();
        public List<DefectLogEntry> defectLogEntrys { get; set; } = new List<DefectLogEntry>();
        public List<ReviewChecklistItem> reviewChecklistItems { get; set; } = new List<ReviewChecklistItem>();
        public bool commitTodo { get; set; }
    }

    public class ReviewInfo
    {
        public string accessPolicy { get; set; }
        public DateTime? deadline { get; set; }
        public List<CustomFieldSettings> participantCustomFields { get; set; } = new List<CustomFieldSettings>();
        public List<CustomFieldSettings> checklistItemCustomFields { get; set; } = new List<CustomFieldSettings>();
    }

    public class ReviewRemoteSystem
    {
        public int id { get; set; }
        public string title { get; set; }
        public ReviewRemoteSystemType type { get; set; }

        // The Add Work Item dialog lists and filters remote systems by ToString().
        public override string ToString()
        {
            return title;
        }
    }

    public class ReviewRemoteSystemItem
    {
        public int id { get; set; }
        public ReviewRemoteSystem remoteSystem { get; set; }
        public string url { get; set; }
        public string title { get; set; }
        public string status { get; set; }
    }

    public class ElectronicSignatureButtonPrompts
    {
        public string signPrompt { get; set; }
        public string declinePrompt { get; set; }
    }

    #endregion
}
