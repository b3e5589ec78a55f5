// Stand-in for the review server: computes what one user sees of a stored review (its summary,
// files, conversations and the reasons why an action is not allowed) from the server's folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalneRex.Collaborator.Api.Json.Client;
using RalneRex.Collaborator.Api.Json.Group;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.SystemAdmin;
using RalneRex.Collaborator.Api.Json.User;

namespace RalneRex.Collaborator.Api
{
    /// <summary>
    /// Builds the JSON objects the client receives for one viewing user and one stored review. The
    /// constructor reads users, groups and templates from the server folder once, and uses an empty
    /// template when the review's template id matches none. Each permission check returns null when
    /// the viewer may act and a message when it may not; the finish and wait checks instead return
    /// dictionaries that stay empty when nothing blocks. Summary and File build the largest
    /// results: they walk the review's participants, changelists, versions, comments and defects
    /// and copy those permission answers in. File throws ServerException for a version id the
    /// review lacks. Line counts read the stored contents by md5 and match old and new lines as
    /// multisets, ignoring their order, and a file with a zero byte in its first 8000 bytes is
    /// reported as binary.
    /// </summary>
    internal sealed class ReviewView
    {
        private readonly ServerFolder _folder;
        private readonly UserRecord _me;
        private readonly ReviewRecord _review;
        private readonly List<UserRecord> _users;
        private readonly List<GroupRecord> _groups;
        private readonly TemplateRecord _template;

        public ReviewView(ServerFolder folder, UserRecord me, ReviewRecord review)
        {
            _folder = folder;
            _me = me;
            _review = review;
            _users = folder.Users;
            _groups = folder.Groups;
            _template = folder.Templates.FirstOrDefault(t => t.id == review.templateId) ?? new TemplateRecord();
        }

        public ReviewRecord Review
        {
            get { return _review; }
        }

        public TemplateRecord Template
        {
            get { return _template; }
        }

        #region who may do what

        public static string Now()
        {
            return ApiUtils.GetJsonSafeDateTime(DateTime.UtcNow);
        }

        public RoleSettings RoleSettingsOf(ParticipantRecord participant)
        {
            return _template.roles.FirstOrDefault(r => string.Equals(r.systemName, participant.role, StringComparison.OrdinalIgnoreCase))
                ?? new RoleSettings { name = participant.role, systemName = participant.role };
        }

        public Role? RoleOf(ParticipantRecord participant)
        {
            try
            {
                return ApiUtils.GetRoleBySystemName(participant.role);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        public ParticipantRecord Participation(int userId)
        {
            return _review.participants.FirstOrDefault(p => p.userId == userId && userId != 0);
        }

        public ParticipantRecord MyParticipation
        {
            get { return Participation(_me.id); }
        }

        public bool IsAuthor(int userId)
        {
            var participant = Participation(userId);
            return participant != null && RoleOf(participant) == Role.Author;
        }

        /// <summary>
        /// The creator, authors, moderators and administrators run the review.
        /// </summary>
        public bool CanAdminister
        {
            get
            {
                var participant = MyParticipation;
                return _me.admin || _review.creatorId == _me.id ||
                    (participant != null && (RoleOf(participant) == Role.Author || RoleOf(participant) == Role.Member));
            }
        }

        /// <summary>
        /// Participants who inspect: everybody but authors and observers.
        /// </summary>
        public bool IsInspector(ParticipantRecord participant)
        {
            var role = RoleOf(participant);
            return participant.userId != 0 && role != Role.Author && role != Role.Observer;
        }

        public bool IsTerminal
        {
            get { return ApiUtils.IsReviewPhaseTerminal(_review.phase); }
        }

        public string WhyNotAllowedToChange()
        {
            if (IsTerminal)
            {
                return string.Format("Review {0} is {1} and cannot be changed.", _review.id, _review.phase);
            }
            if (MyParticipation == null && !CanAdminister)
            {
                return string.Format("You are not a participant of review {0}.", _review.id);
            }
            return null;
        }

        public string WhyNotAllowedToCreateDefect()
        {
            string reason = WhyNotAllowedToChange();
            if (reason == null && _review.phase == ReviewPhase.PLANNING)
            {
                reason = "Defects can be created once the review has begun.";
            }
            return reason;
        }

        public string WhyNotAllowedToCancel()
        {
            if (IsTerminal)
            {
                return string.Format("Review {0} is already {1}.", _review.id, _review.phase);
            }
            return CanAdminister ? null : "Only the review's creator, authors and moderators can cancel it.";
        }

        public string WhyNotAllowedToUncancel()
        {
            if (_review.phase != ReviewPhase.CANCELLED || _review.phaseBeforeCancel == null)
            {
                return string.Format("Review {0} is {1}; only a cancelled review can be uncancelled.", _review.id, _review.phase);
            }
            return CanAdminister ? null : "Only the review's creator, authors and moderators can uncancel it.";
        }

        public string WhyNotAllowedToReject()
        {
            if (IsTerminal)
            {
                return string.Format("Review {0} is already {1}.", _review.id, _review.phase);
            }
            var participant = MyParticipation;
            if (participant == null || RoleOf(participant) == Role.Author)
            {
                return "Only participants who are not authors can reject the review.";
            }
            return null;
        }

        public Dictionary<string, string> WhyNotAllowedToFinish()
        {
            var reasons = new Dictionary<string, string>();
            var participant = MyParticipation;
            switch (_review.phase)
            {
                case ReviewPhase.PLANNING:
                    if (!CanAdminister)
                    {
                        reasons["Permission"] = "Only the review's creator, authors and moderators can begin the review.";
                    }
                    foreach (var role in _template.roles)
                    {
                        int count = _review.participants.Count(p => string.Equals(p.role, role.systemName, StringComparison.OrdinalIgnoreCase));
                        if (count < role.minimumRequiredInReview)
                        {
                            reasons[role.name] = string.Format("The review needs at least {0} {1}, it has {2}.", role.minimumRequiredInReview, role.name, count);
                        }
                        else if (role.maximumAllowedInReview > 0 && count > role.maximumAllowedInReview)
                        {
                            reasons[role.name] = string.Format("The review allows at most {0} {1}, it has {2}.", role.maximumAllowedInReview, role.name, count);
                        }
                    }
                    break;
                case ReviewPhase.ANNOTATING:
                case ReviewPhase.REWORK:
                    if (!IsAuthor(_me.id))
                    {
                        reasons["Permission"] = string.Format("Only authors can finish {0}.", _review.phase.ToString().ToLowerInvariant());
                    }
                    break;
                case ReviewPhase.INSPECTING:
                    if (participant == null || !IsInspector(participant))
                    {
                        reasons["Permission"] = "Only reviewers and moderators can finish inspecting.";
                    }
                    break;
                default:
                    reasons["Phase"] = string.Format("Review {0} is {1}.", _review.id, _review.phase);
                    break;
            }
            return reasons;
        }

        public Dictionary<string, string> WhyNotAllowedToWait()
        {
            var reasons = new Dictionary<string, string>();
            var participant = MyParticipation;
            string reason = null;
            if (_review.phase != ReviewPhase.INSPECTING)
            {
                reason = "Waiting is possible only while the review is inspected.";
            }
            else if (participant == null || !IsInspector(participant))
            {
                reason = "Only reviewers and moderators can wait.";
            }
            if (reason != null)
            {
                foreach (var activity in new[] { "Any", "Author", "File", "Poke" })
                {
                    reasons[activity] = reason;
                }
            }
            else if (!_review.participants.Any(p => RoleOf(p) == Role.Author))
            {
                reasons["Author"] = "The review has no author to wait for.";
            }
            return reasons;
        }

        public string WhyNotAllowedToAnnotate()
        {
            if (_review.phase != ReviewPhase.PLANNING)
            {
                return "Annotating starts from planning.";
            }
            if (!IsAuthor(_me.id) && !CanAdminister)
            {
                return "Only authors can annotate.";
            }
            if (!_review.Versions.Any())
            {
                return "There are no materials to annotate.";
            }
            return null;
        }

        /// <summary>
        /// SIGNED once everybody who must sign has signed, DECLINED once anybody declined.
        /// </summary>
        public string SignatureStatus()
        {
            if (_review.signatures.Any(s => !s.signed))
            {
                return "DECLINED";
            }
            var signers = Signers().ToList();
            if (signers.Count > 0 && signers.All(id => _review.signatures.Any(s => s.userId == id && s.signed)))
            {
                return "SIGNED";
            }
            return null;
        }

        public IEnumerable<int> Signers()
        {
            return _review.participants
                .Where(p => p.userId != 0 && RoleSettingsOf(p).requiredToSign)
                .Select(p => p.userId)
                .Distinct();
        }

        public bool CommitTodo(int userId)
        {
            return _review.phase == ReviewPhase.FINISHED && IsAuthor(userId) &&
                _review.changelists.Any(cl => cl.commitInfo != null && cl.commitInfo.local) &&
                !_review.commitDismissedBy.Contains(userId);
        }

        #endregion

        #region users and groups

        public UserRecord FindUser(int userId)
        {
            return _users.FirstOrDefault(u => u.id == userId);
        }

        public static UserInfo ToUserInfo(UserRecord user)
        {
            if (user == null)
            {
                return null;
            }
            string name = string.IsNullOrWhiteSpace(user.fullName) ? user.login : user.fullName;
            string initials = new string(name.Split(new[] { ' ', '.', '-' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => char.ToUpperInvariant(w[0])).Take(3).ToArray());
            return new UserInfo
            {
                id = user.id,
                login = user.login,
                fullName = string.IsNullOrWhiteSpace(user.fullName) ? user.login : user.fullName,
                email = user.email,
                guid = string.IsNullOrEmpty(user.guid) ? user.login : user.guid,
                admin = user.admin,
                enabled = user.enabled,
                initials = initials
            };
        }

        public UserInfo UserInfo(int userId)
        {
            return ToUserInfo(FindUser(userId));
        }

        public GroupRecord Group(string guid)
        {
            return _groups.FirstOrDefault(g => string.Equals(g.guid, guid, StringComparison.OrdinalIgnoreCase));
        }

        public static GroupDescription ToGroupDescription(GroupRecord group)
        {
            if (group == null)
            {
                return null;
            }
            return new GroupDescription
            {
                guid = group.guid,
                title = group.title,
                enabled = group.enabled,
                reviewPool = group.reviewPool,
                allowAssociateWithReviews = group.allowAssociateWithReviews
            };
        }

        public bool IsMember(GroupRecord group, UserRecord user)
        {
            return group != null && group.members.Any(m => string.Equals(m, user.login, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region summary

        /// <summary>
        /// A value for every field of the template: the stored one, else the field's default.
        /// </summary>
        public static List<CustomFieldSettingsTarget> Values(List<CustomFieldSettingsTarget> stored, List<CustomFieldSettings> fields)
        {
            return fields.Select(f => stored.FirstOrDefault(v => v.customFieldTitle == f.title) ?? new CustomFieldSettingsTarget
            {
                customFieldTitle = f.title,
                customFieldValue = f.defaultValue == null ? new List<string>() : new List<string>(f.defaultValue)
            }).ToList();
        }

        public ReviewSummary Summary()
        {
            var summary = new ReviewSummary
            {
                reviewId = _review.id,
                name = "Review #" + _review.id,
                generalInfo = GeneralInfo(),
                reviewMovingOn = MovingOn(),
                reviewParticipants = _review.participants.Select(Participant).ToList(),
                scmMaterials = Materials(),
                defectLogEntrys = _review.defects.Select(DefectLogEntry).ToList(),
                reviewChecklistItems = ChecklistItems(),
                commitTodo = CommitTodo(_me.id),
                overallConversation = Conversation(new LocationRecord { line = 0 }),
                whyNotAllowedToCreateComment = WhyNotAllowedToChange(),
                whyNotAllowedToCreateDefect = WhyNotAllowedToCreateDefect(),
                whyNotAllowedToMarkRead = MyParticipation == null ? "Only participants have unread comments." : null
            };
            return summary;
        }

        private ReviewGeneralInfo GeneralInfo()
        {
            return new ReviewGeneralInfo
            {
                title = _review.title,
                creationDate = _review.creationDate,
                completionDate = _review.completionDate,
                // The client reads the group's title without a null check: no group is an empty one.
                group = ToGroupDescription(Group(_review.groupGuid)) ?? new GroupDescription { title = string.Empty },
                reviewTemplate = _template,
                reviewAccess = _review.accessPolicy,
                customFieldValue = Values(_review.customFields, _template.reviewCustomFields),
                whyNotAllowedToCancel = WhyNotAllowedToCancel(),
                whyNotAllowedToUncancel = WhyNotAllowedToUncancel(),
                whyNotAllowedToReject = WhyNotAllowedToReject(),
                isAllowedArchiveReviewInAnyPhase = _folder.Settings.archiveInAnyPhase
            };
        }

        private ReviewMovingOn MovingOn()
        {
            string signatureStatus = SignatureStatus();
            return new ReviewMovingOn
            {
                phase = _review.phase,
                authorRole = IsAuthor(_me.id),
                whyNotAllowedToAnnotate = WhyNotAllowedToAnnotate(),
                whyNotAllowedToFinish = WhyNotAllowedToFinish(),
                whyNotAllowedToWait = WhyNotAllowedToWait(),
                signatureStatus = signatureStatus,
                needsSignatures = _review.phase == ReviewPhase.FINISHED && signatureStatus == null && Signers().Any()
            };
        }

        public ReviewParticipant Participant(ParticipantRecord participant)
        {
            var user = FindUser(participant.userId);
            var group = Group(participant.poolGuid);
            var mine = MyParticipation;
            var result = new ReviewParticipant
            {
                // The client reads the user without a null check and tells an unassigned slot by id 0.
                user = ToUserInfo(user) ?? new UserInfo { login = string.Empty, fullName = string.Empty, email = string.Empty,
                    guid = string.Empty, initials = string.Empty },
                poolGroup = group == null ? null : new CreateGroupRequest { guid = group.guid, title = group.title },
                role = RoleSettingsOf(participant),
                displayName = user != null ? ToUserInfo(user).fullName : (group != null ? group.title : participant.poolGuid),
                assignmentState = participant.state.ToString(),
                customFieldValue = Values(participant.customFields, _template.participantCustomFields)
            };
            if (IsTerminal)
            {
                result.whyNotAllowedToPoke = result.whyNotAllowedToRemove = result.whyNotAllowedToTake =
                    string.Format("Review {0} is {1}.", _review.id, _review.phase);
                return result;
            }
            result.whyNotAllowedToPoke = mine == null ? "Only participants can poke."
                : (participant.userId == _me.id ? "You cannot poke yourself." : null);
            result.whyNotAllowedToRemove = CanAdminister || participant.userId == _me.id ? null
                : "Only the review's creator, authors and moderators can remove participants.";
            result.whyNotAllowedToTake = group == null ? "Only pool assignments can be taken."
                : (IsMember(group, _me) ? null : string.Format("You are not a member of {0}.", group.title));
            return result;
        }

        private List<ScmMaterials> Materials()
        {
            var result = new List<ScmMaterials>();
            foreach (var changelist in _review.changelists)
            {
                var commit = changelist.commitInfo ?? new CommitInfo();
                string comment = commit.comment ?? string.Empty;
                var consolidated = new ConsolidatedChangelist
                {
                    name = string.IsNullOrEmpty(commit.scmId) ? comment.Split('\n')[0].Trim() : commit.scmId,
                    date = commit.date,
                    description = comment
                };
                if (!string.IsNullOrEmpty(commit.author))
                {
                    consolidated.authors.Add(commit.author);
                }
                foreach (var version in changelist.versions.Where(v => !v.isBase))
                {
                    consolidated.reviewSummaryFiles.Add(SummaryFile(version));
                }
                string parameters = string.Join(" ", changelist.scmConnectionParameters);
                result.Add(new ScmMaterials
                {
                    id = changelist.id.ToString(),
                    displayName = commit.local ? "Local files" : (changelist.scmToken + " " + parameters).Trim(),
                    consolidatedChangelist = consolidated
                });
            }
            return result;
        }

        private ReviewSummaryFile SummaryFile(VersionRecord version)
        {
            var previous = PreviousVersion(version);
            int added, modified, deleted;
            CountLines(previous, version, out added, out modified, out deleted);
            string changeType = IsBinary(version) ? ChangeType.cBinary.ToString() :
                (version.action == Json.Review.Action.ADD ? ChangeType.Add :
                version.action == Json.Review.Action.DELETE ? ChangeType.Delete : ChangeType.Edit).ToString();
            int uploads = _review.Versions.Count(v => !v.isBase && SamePath(v, version) && v.id <= version.id);
            return new ReviewSummaryFile
            {
                path = version.path,
                changeType = changeType,
                latestVersionId = version.id,
                annotation = version.annotation,
                linesAdded = added,
                linesModified = modified,
                linesDeleted = deleted,
                numReworks = uploads - 1,
                statusText = string.Format("{0}, version {1} of {2}", version.action, uploads,
                    _review.Versions.Count(v => !v.isBase && SamePath(v, version))),
                conversationSummarys = ConversationSummaries(version.path)
            };
        }

        private List<ConversationSummary> ConversationSummaries(string path)
        {
            var locations = _review.comments.Select(c => c.location)
                .Concat(_review.defects.Select(d => d.location))
                .Where(l => string.Equals(l.path, path, StringComparison.OrdinalIgnoreCase))
                .GroupBy(l => l.line)
                .OrderBy(g => g.Key)
                .Select(g => g.First());
            var result = new List<ConversationSummary>();
            foreach (var location in locations)
            {
                var comments = CommentsAt(location).ToList();
                var defects = DefectsAt(location).ToList();
                var summary = new ConversationSummary
                {
                    locator = Locator(location),
                    unread = comments.Any(c => !IsRead(c)),
                    state = defects.Any(d => d.state == DefectState.OPEN) ? "DEFECT_OPEN"
                        : (defects.Any(d => d.state == DefectState.FIXED) ? "DEFECT_FIXED" : "CHATTING")
                };
                foreach (var participant in _review.participants.Where(p => p.userId != 0))
                {
                    UserThreadState? state = null;
                    if (defects.Any(d => d.userId == participant.userId && d.state == DefectState.OPEN))
                    {
                        state = UserThreadState.Defect;
                    }
                    else if (defects.Any(d => d.userId == participant.userId && d.state == DefectState.FIXED))
                    {
                        state = comments.Any(c => c.userId == participant.userId && c.type == CommentType.CommentTypeAccepted)
                            ? UserThreadState.DefectVerified : UserThreadState.DefectFixed;
                    }
                    else if (comments.Any(c => c.userId == participant.userId && c.type == CommentType.CommentTypeAccepted))
                    {
                        state = UserThreadState.Closed;
                    }
                    else if (comments.Any(c => c.userId == participant.userId))
                    {
                        state = UserThreadState.Opened;
                    }
                    if (state.HasValue)
                    {
                        summary.participantStates.Add(new ParticipantState { reviewParticipantId = participant.userId, state = state.Value.ToString() });
                    }
                }
                result.Add(summary);
            }
            return result;
        }

        public ReviewInfo Info()
        {
            return new ReviewInfo
            {
                accessPolicy = _review.accessPolicy,
                deadline = _review.deadline,
                participantCustomFields = _template.participantCustomFields,
                checklistItemCustomFields = _template.checklistCustomFields
            };
        }

        public List<ReviewChecklistItem> ChecklistItems()
        {
            return _review.checklist.Select(item => new ReviewChecklistItem
            {
                id = item.id,
                reviewId = _review.id,
                title = item.title,
                @checked = item.@checked,
                userInfo = UserInfo(item.userId),
                dateModified = item.dateModified,
                customFieldValue = Values(item.customFields, _template.checklistCustomFields)
            }).ToList();
        }

        #endregion

        #region files and conversations

        public static bool SamePath(VersionRecord a, VersionRecord b)
        {
            return string.Equals(a.path, b.path, StringComparison.OrdinalIgnoreCase);
        }

        public VersionRecord FindVersion(int versionId)
        {
            return _review.Versions.FirstOrDefault(v => v.id == versionId);
        }

        public VersionRecord GetVersion(int versionId)
        {
            var version = FindVersion(versionId);
            if (version == null)
            {
                throw new ServerException(string.Format("Review {0} has no file version {1}.", _review.id, versionId));
            }
            return version;
        }

        /// <summary>
        /// The version this one changed: its base, or else the one uploaded before it.
        /// </summary>
        public VersionRecord PreviousVersion(VersionRecord version)
        {
            if (version.baseVersionId != 0)
            {
                return FindVersion(version.baseVersionId);
            }
            return _review.Versions.Where(v => !v.isBase && SamePath(v, version) && v.id < version.id)
                .OrderByDescending(v => v.id).FirstOrDefault();
        }

        public ReviewFile File(int versionId)
        {
            var version = GetVersion(versionId);
            var file = new ReviewFile
            {
                reviewId = _review.id,
                name = version.path,
                defaultVersionId = version.id,
                versions = _review.Versions.Where(v => SamePath(v, version)).OrderBy(v => v.id)
                    .Select(v => new Json.Review.Version { id = v.id, path = v.path, md5 = v.md5 }).ToList(),
                overallConversation = Conversation(new LocationRecord { path = version.path, line = 0 }),
                whyNotAllowedToCreateComment = WhyNotAllowedToChange(),
                whyNotAllowedToCreateDefect = WhyNotAllowedToCreateDefect(),
                whyNotAllowedToMarkRead = MyParticipation == null ? "Only participants have unread comments." : null
            };
            var lines = _review.comments.Select(c => c.location).Concat(_review.defects.Select(d => d.location))
                .Where(l => l.line > 0 && string.Equals(l.path, version.path, StringComparison.OrdinalIgnoreCase))
                .Select(l => l.line).Distinct().OrderBy(l => l);
            foreach (int line in lines)
            {
                file.conversations.Add(Conversation(new LocationRecord { path = version.path, line = line }));
            }
            return file;
        }

        public Json.Review.Conversation Conversation(LocationRecord location)
        {
            var comments = CommentsAt(location).ToList();
            var conversation = new Json.Review.Conversation
            {
                originLocator = Locator(location),
                comments = comments.Select(Comment).ToList(),
                defects = DefectsAt(location).Select(Defect).ToList(),
                whyNotAllowedToAccept = WhyNotAllowedToAccept(location)
            };
            if (location.path != null)
            {
                foreach (var version in _review.Versions.Where(v => string.Equals(v.path, location.path, StringComparison.OrdinalIgnoreCase)))
                {
                    conversation.locators.Add(new VersionLocator { versionId = version.id, locator = Locator(location) });
                }
            }
            return conversation;
        }

        public string WhyNotAllowedToAccept(LocationRecord location)
        {
            string reason = WhyNotAllowedToChange();
            if (reason != null)
            {
                return reason;
            }
            var comments = CommentsAt(location).ToList();
            if (comments.Count == 0 && !DefectsAt(location).Any())
            {
                return "There is nothing to accept yet.";
            }
            var lastAccept = comments.LastOrDefault(c => c.userId == _me.id && c.type == CommentType.CommentTypeAccepted);
            if (lastAccept != null && comments.Last() == lastAccept)
            {
                return "You have accepted this conversation already.";
            }
            return null;
        }

        public IEnumerable<CommentRecord> CommentsAt(LocationRecord location)
        {
            return _review.comments.Where(c => c.location.SameConversation(location)).OrderBy(c => c.id);
        }

        public IEnumerable<DefectRecord> DefectsAt(LocationRecord location)
        {
            return _review.defects.Where(d => d.location.SameConversation(location)).OrderBy(d => d.id);
        }

        public bool IsRead(CommentRecord comment)
        {
            return comment.userId == _me.id || comment.readBy.Contains(_me.id);
        }

        public static Locator Locator(LocationRecord location)
        {
            var type = location.path == null ? LocatorType.review : (location.line > 0 ? LocatorType.line : LocatorType.overall);
            return new Locator { type = type.ToString(), lineNumber = location.line };
        }

        private CommentSummary Comment(CommentRecord comment)
        {
            return new CommentSummary
            {
                text = comment.text,
                type = comment.type.ToString(),
                publishState = PublishState.PUBLISHED.ToString(),
                creationDate = comment.date,
                creator = UserInfo(comment.userId),
                markedRead = IsRead(comment)
            };
        }

        public DefectSummary Defect(DefectRecord defect)
        {
            return new DefectSummary
            {
                defectId = defect.id,
                text = defect.text,
                state = defect.state.ToString(),
                externalName = defect.externalName,
                creationDate = defect.date,
                creator = UserInfo(defect.userId),
                customFieldValue = Values(defect.customFields, _template.defectCustomFields)
            };
        }

        private DefectLogEntry DefectLogEntry(DefectRecord defect)
        {
            var location = defect.location;
            var latest = location.path == null ? null : _review.Versions
                .Where(v => string.Equals(v.path, location.path, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(v => v.id).FirstOrDefault();
            return new DefectLogEntry
            {
                defectSummary = Defect(defect),
                filePath = location.path,
                fileVersionId = latest == null ? 0 : latest.id,
                originalFileVersionId = location.versionId,
                locator = Locator(location),
                originLocator = Locator(location)
            };
        }

        #endregion

        #region file contents

        public string ContentPath(VersionRecord version)
        {
            return _folder.ContentPath(version.md5);
        }

        private bool IsBinary(VersionRecord version)
        {
            string path = ContentPath(version);
            if (!System.IO.File.Exists(path))
            {
                return false;
            }
            using (var stream = System.IO.File.OpenRead(path))
            {
                var buffer = new byte[8000];
                int read = stream.Read(buffer, 0, buffer.Length);
                return Array.IndexOf(buffer, (byte)0, 0, read) >= 0;
            }
        }

        private string[] Lines(VersionRecord version)
        {
            if (version == null || version.action == Json.Review.Action.DELETE)
            {
                return new string[0];
            }
            string path = ContentPath(version);
            return System.IO.File.Exists(path) ? System.IO.File.ReadAllLines(path) : new string[0];
        }

        /// <summary>
        /// Counts lines only in the new version as added and only in the old one as deleted;
        /// an added and a deleted line pair up as one modified line.
        /// </summary>
        private void CountLines(VersionRecord previous, VersionRecord version, out int added, out int modified, out int deleted)
        {
            var oldLines = Lines(previous).GroupBy(l => l).ToDictionary(g => g.Key, g => g.Count());
            added = 0;
            foreach (string line in Lines(version))
            {
                int count;
                if (oldLines.TryGetValue(line, out count) && count > 0)
                {
                    oldLines[line] = count - 1;
                }
                else
                {
                    added++;
                }
            }
            deleted = oldLines.Values.Sum();
            modified = Math.Min(added, deleted);
            added -= modified;
            deleted -= modified;
        }

        #endregion
    }
}
