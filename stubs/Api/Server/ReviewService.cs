// Stand-in for the review server client library's review service
// (RalneRex.Collaborator.Api.Adapters.Interfaces.IReviewService): each call reads the review from
// the server's folder, checks the server's rules and writes back what it changes.
using System;
using System.Collections.Generic;
using System.Linq;
using RalneRex.Collaborator.Api.Json.Client;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.ReviewService;
using RalneRex.Collaborator.Api.Json.SystemAdmin;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.Api.Adapters.Interfaces
{
    public interface IReviewService
    {
        ILogger Log { get; }

        /// <summary>
        /// The message of the last call that failed.
        /// </summary>
        string LastError { get; }

        void InvalidateCachedData();

        /// <summary>
        /// With retrieveMissingData false only a summary fetched earlier is returned (or null).
        /// </summary>
        ReviewSummary GetReviewSummary(int reviewId, bool retrieveMissingData);
        ReviewInfo GetReviewInfo(int reviewId);
        ReviewTemplate GetReviewTemplate(int reviewId);
        List<ReviewTemplate> GetAvailableTemplates();
        ReviewTemplate GetDefaultTemplate(List<ReviewTemplate> templates);
        ReviewFile GetReviewFile(int reviewId, int versionId);
        List<ReviewChecklistItem> GetReviewChecklistItems(int reviewId);
        List<ReviewRemoteSystemItem> GetRemoteSystemItems(int reviewId);
        ElectronicSignatureButtonPrompts GetElectronicSignatureButtonPrompts();

        /// <summary>
        /// Returns the new review's id, 0 on failure.
        /// </summary>
        int CreateReview(string title, int templateId);
        int CopyReview(int reviewId, string title, bool copyParticipants, bool copyCustomFields,
            bool copyParticipantCustomFields, bool copyMaterials, bool copyRemoteSystemLinks);
        bool EditReview(int reviewId, editReview request);
        bool DeleteReview(int reviewId);
        bool CancelReview(int reviewId);
        bool UncancelReview(int reviewId);
        bool ReopenReview(int reviewId);
        bool RejectReview(int reviewId, string reason);

        bool FinishReviewPhase(int reviewId, ReviewActivityType activityType);
        bool MoveReviewToAnnotatePhase(int reviewId);
        bool WaitOnPhase(int reviewId, ReviewActivityType activityType);
        bool ElectronicSignatureSignReview(int reviewId, string userName, string password);
        bool ElectronicSignatureDeclineReview(int reviewId, string userName, string password);

        bool UpdateAssignments(int reviewId, List<Assignment> assignments);
        bool RemoveAssignments(int reviewId, List<Assignment> assignments);
        bool AssignReviewPool(int reviewId, Assignment assignment);
        bool PokeParticipants(int reviewId, List<string> users, List<string> groups);

        bool CreateReviewComment(int reviewId, string text);
        int CreateReviewDefect(int reviewId, string text, List<CustomField> customFields);
        bool MarkReviewConversationRead(int reviewId);
        bool AcceptReviewConversation(int reviewId);
        bool CreateOverallComment(int reviewId, int versionId, string filePath, string text);
        int CreateOverallDefect(int reviewId, int versionId, string filePath, string text, List<CustomField> customFields);
        bool MarkOverallConversationRead(int reviewId, string filePath, int versionId);
        bool AcceptOverallConversation(int reviewId, string filePath, int versionId);
        bool CreateLineComment(int reviewId, int versionId, string filePath, int line, string text);
        int CreateLineDefect(int reviewId, int versionId, string filePath, int line, string text, List<CustomField> customFields);
        bool MarkLineRead(int reviewId, string filePath, int versionId, int line);
        bool AcceptLine(int reviewId, string filePath, int versionId, int line);

        bool MarkDefect(int defectId, DefectMarkType mark, string externalName);
        bool EditDefect(int defectId, string text, List<CustomField> customFields);
        bool DeleteDefect(int defectId);

        bool SetChecklistItemStatus(int reviewId, ReviewChecklistItem item);
        bool SetFileAnnotation(int reviewId, int versionId, string filePath, string annotation);
        bool AddRemoteSystemLink(int reviewId, int remoteSystemId, string url);
        bool RefreshRemoteSystemLink(int linkId);
        bool RemoveRemoteSystemLink(int linkId);
    }
}

namespace RalneRex.Collaborator.Api
{
    using RalneRex.Collaborator.Api.Adapters.Interfaces;

    internal sealed class ReviewService : ServiceBase, IReviewService
    {
        private readonly Dictionary<string, ReviewSummary> _summaries = new Dictionary<string, ReviewSummary>();

        public ReviewService(Server server) : base(server)
        {
        }

        #region reading

        public void InvalidateCachedData()
        {
            lock (_summaries)
            {
                _summaries.Clear();
            }
        }

        public ReviewSummary GetReviewSummary(int reviewId, bool retrieveMissingData)
        {
            return Call(login =>
            {
                string key = login.User.id + "/" + reviewId;
                ReviewSummary summary;
                lock (_summaries)
                {
                    if (!retrieveMissingData)
                    {
                        return _summaries.TryGetValue(key, out summary) ? summary : null;
                    }
                }
                summary = View(login, reviewId).Summary();
                lock (_summaries)
                {
                    _summaries[key] = summary;
                }
                return summary;
            }, null);
        }

        public ReviewInfo GetReviewInfo(int reviewId)
        {
            return Call(login => View(login, reviewId).Info(), null);
        }

        public ReviewTemplate GetReviewTemplate(int reviewId)
        {
            return Call(login => (ReviewTemplate)View(login, reviewId).Template, null);
        }

        public List<ReviewTemplate> GetAvailableTemplates()
        {
            return Call(login => login.Folder.Templates.Cast<ReviewTemplate>().ToList(), null);
        }

        /// <summary>
        /// The server's default template when it is in the list and active, else the first active
        /// one.
        /// </summary>
        public ReviewTemplate GetDefaultTemplate(List<ReviewTemplate> templates)
        {
            return Call(login =>
            {
                var active = (templates ?? new List<ReviewTemplate>()).Where(t => t.active).ToList();
                int defaultId = login.Folder.Settings.defaultTemplateId;
                return active.FirstOrDefault(t => t.id == defaultId) ?? active.FirstOrDefault();
            }, null);
        }

        public ReviewFile GetReviewFile(int reviewId, int versionId)
        {
            return Call(login => View(login, reviewId).File(versionId), null);
        }

        public List<ReviewChecklistItem> GetReviewChecklistItems(int reviewId)
        {
            return Call(login => View(login, reviewId).ChecklistItems(), null);
        }

        public List<ReviewRemoteSystemItem> GetRemoteSystemItems(int reviewId)
        {
            return Call(login =>
            {
                var systems = login.Folder.RemoteSystems;
                return login.Folder.GetReview(reviewId).links.Select(link =>
                {
                    var system = systems.FirstOrDefault(s => s.id == link.remoteSystemId);
                    return new ReviewRemoteSystemItem
                    {
                        id = link.id,
                        remoteSystem = system == null ? null : new ReviewRemoteSystem { id = system.id, title = system.title, type = system.type },
                        url = link.url,
                        title = link.title,
                        status = link.status
                    };
                }).ToList();
            }, null);
        }

        public ElectronicSignatureButtonPrompts GetElectronicSignatureButtonPrompts()
        {
            return Call(login =>
            {
                var settings = login.Folder.Settings;
                if (settings.signPrompt == null && settings.declinePrompt == null)
                {
                    return null;
                }
                return new ElectronicSignatureButtonPrompts { signPrompt = settings.signPrompt, declinePrompt = settings.declinePrompt };
            }, null);
        }

        private static ReviewView View(Server.Login login, int reviewId)
        {
            return new ReviewView(login.Folder, login.User, login.Folder.GetReview(reviewId));
        }

        #endregion

        #region reviews

        public int CreateReview(string title, int templateId)
        {
            return Call(login =>
            {
                if (string.IsNullOrWhiteSpace(title))
                {
                    throw new ServerException("A review needs a title.");
                }
                var template = login.Folder.Templates.FirstOrDefault(t => t.id == templateId && t.active);
                if (template == null)
                {
                    throw new ServerException(string.Format("There is no active review template {0}.", templateId));
                }
                var settings = login.Folder.Settings;
                using (login.Folder.Lock())
                {
                    var review = new ReviewRecord
                    {
                        id = login.Folder.NextId("review"),
                        title = title,
                        creatorId = login.User.id,
                        templateId = template.id,
                        phase = ReviewPhase.PLANNING,
                        creationDate = ReviewView.Now(),
                        accessPolicy = ApiUtils.AllowedAccessPolicies(Global(settings, "review-access-allowed")).First()
                    };
                    var group = login.Folder.Groups.FirstOrDefault(g => g.enabled && g.allowAssociateWithReviews &&
                        g.members.Any(m => string.Equals(m, login.User.login, StringComparison.OrdinalIgnoreCase)));
                    review.groupGuid = group == null ? null : group.guid;
                    int days;
                    if (int.TryParse(Global(settings, "review-deadline-default"), out days) && days > 0)
                    {
                        review.deadline = DateTime.Today.AddDays(days);
                    }
                    var authorRole = template.roles.FirstOrDefault(r => string.Equals(r.systemName, "author", StringComparison.OrdinalIgnoreCase))
                        ?? template.roles.FirstOrDefault();
                    if (authorRole != null)
                    {
                        review.participants.Add(new ParticipantRecord { userId = login.User.id, role = authorRole.systemName });
                    }
                    foreach (string item in template.checklist)
                    {
                        review.checklist.Add(new ChecklistRecord { id = login.Folder.NextId("item"), title = item });
                    }
                    login.Folder.SaveReview(review);
                    Log.LogInfoMessage(string.Format("{0} created review {1}", login.User.login, review.id));
                    return review.id;
                }
            }, 0);
        }

        public int CopyReview(int reviewId, string title, bool copyParticipants, bool copyCustomFields,
            bool copyParticipantCustomFields, bool copyMaterials, bool copyRemoteSystemLinks)
        {
            int newId = CreateReviewFrom(reviewId, title);
            if (newId == 0)
            {
                return 0;
            }
            bool copied = Change(newId, (login, view) =>
            {
                var source = login.Folder.GetReview(reviewId);
                var review = view.Review;
                review.groupGuid = source.groupGuid;
                review.accessPolicy = source.accessPolicy;
                if (copyParticipants)
                {
                    foreach (var participant in source.participants.Where(p => view.Participation(p.userId) == null))
                    {
                        review.participants.Add(new ParticipantRecord
                        {
                            userId = participant.userId,
                            poolGuid = participant.poolGuid,
                            role = participant.role,
                            customFields = copyParticipantCustomFields ? participant.customFields : new List<CustomFieldSettingsTarget>()
                        });
                    }
                }
                if (copyCustomFields)
                {
                    review.customFields = source.customFields;
                }
                if (copyMaterials)
                {
                    foreach (var changelist in source.changelists)
                    {
                        var ids = changelist.versions.ToDictionary(v => v.id, v => login.Folder.NextId("item"));
                        foreach (var version in changelist.versions)
                        {
                            version.id = ids[version.id];
                            version.baseVersionId = version.baseVersionId == 0 ? 0 : ids[version.baseVersionId];
                        }
                        changelist.id = login.Folder.NextId("item");
                        review.changelists.Add(changelist);
                    }
                }
                if (copyRemoteSystemLinks)
                {
                    foreach (var link in source.links)
                    {
                        link.id = login.Folder.NextId("item");
                        review.links.Add(link);
                    }
                }
            });
            return copied ? newId : 0;
        }

        private int CreateReviewFrom(int reviewId, string title)
        {
            int templateId = Call(login => login.Folder.GetReview(reviewId).templateId, 0);
            return templateId == 0 ? 0 : CreateReview(title, templateId);
        }

        public bool EditReview(int reviewId, editReview request)
        {
            return Change(reviewId, (login, view) =>
            {
                var review = view.Review;
                Require(view.WhyNotAllowedToChange());
                if (request.title != null)
                {
                    if (string.IsNullOrWhiteSpace(request.title))
                    {
                        throw new ServerException("A review needs a title.");
                    }
                    review.title = request.title;
                }
                if (request.deadline.HasValue)
                {
                    review.deadline = request.deadline;
                }
                if (request.templateId.HasValue && request.templateId.Value != review.templateId)
                {
                    if (!login.Folder.Templates.Any(t => t.id == request.templateId.Value && t.active))
                    {
                        throw new ServerException(string.Format("There is no active review template {0}.", request.templateId.Value));
                    }
                    review.templateId = request.templateId.Value;
                    view = new ReviewView(login.Folder, login.User, review);
                }
                if (request.groupGuid != null)
                {
                    var group = view.Group(request.groupGuid);
                    if (group == null || !group.enabled || !group.allowAssociateWithReviews)
                    {
                        throw new ServerException(string.Format("Reviews cannot be associated with group {0}.", request.groupGuid));
                    }
                    review.groupGuid = group.guid;
                }
                if (request.accessPolicy != null)
                {
                    if (!ApiUtils.AllowedAccessPolicies(Global(login.Folder.Settings, "review-access-allowed")).Contains(request.accessPolicy))
                    {
                        throw new ServerException(string.Format("Access policy {0} is not allowed.", request.accessPolicy));
                    }
                    review.accessPolicy = request.accessPolicy;
                }
                foreach (var field in request.customFields ?? new List<CustomField>())
                {
                    SetValue(review.customFields, view.Template.reviewCustomFields, field);
                }
                foreach (var field in request.participantCustomFields ?? new List<CustomField>())
                {
                    var user = login.Folder.Users.FirstOrDefault(u => string.Equals(u.login, field.user, StringComparison.OrdinalIgnoreCase));
                    var participant = user == null ? null : view.Participation(user.id);
                    if (participant == null)
                    {
                        throw new ServerException(string.Format("{0} is not a participant of review {1}.", field.user, reviewId));
                    }
                    var settings = view.Template.participantCustomFields.FirstOrDefault(s => s.title == field.name);
                    if (settings != null && !MayModify(view, settings.customFieldModifyRole, participant))
                    {
                        throw new ServerException(string.Format("You may not change {0} of {1}.", field.name, field.user));
                    }
                    SetValue(participant.customFields, view.Template.participantCustomFields, field);
                }
                foreach (var field in request.checklistItemCustomFields ?? new List<CustomField>())
                {
                    var item = review.checklist.FirstOrDefault(c => c.id == field.reviewChecklistItemId);
                    if (item == null)
                    {
                        throw new ServerException(string.Format("Review {0} has no checklist item {1}.", reviewId, field.reviewChecklistItemId));
                    }
                    SetValue(item.customFields, view.Template.checklistCustomFields, field);
                }
            });
        }

        private static bool MayModify(ReviewView view, CustomFieldModifyRole role, ParticipantRecord owner)
        {
            var mine = view.MyParticipation;
            bool isOwner = mine != null && mine.userId == owner.userId;
            bool isAuthor = mine != null && view.RoleOf(mine) == Role.Author;
            bool isMember = mine != null && view.RoleOf(mine) == Role.Member;
            switch (role)
            {
                case CustomFieldModifyRole.Anyone:
                    return true;
                case CustomFieldModifyRole.Owner:
                    return isOwner;
                case CustomFieldModifyRole.Moderator:
                    return isMember;
                case CustomFieldModifyRole.Author:
                    return isAuthor;
                case CustomFieldModifyRole.MemberModerator:
                    return isMember || isAuthor;
                case CustomFieldModifyRole.OwnerModerator:
                    return isMember || isOwner;
                case CustomFieldModifyRole.OwnerAuthor:
                    return isAuthor || isOwner;
            }
            return false;
        }

        /// <summary>
        /// Checks a value against its field's settings and stores it.
        /// </summary>
        private static void SetValue(List<CustomFieldSettingsTarget> values, List<CustomFieldSettings> fields, CustomField field)
        {
            var settings = fields.FirstOrDefault(f => f.title == field.name);
            if (settings == null)
            {
                throw new ServerException(string.Format("There is no custom field {0}.", field.name));
            }
            var value = (field.value ?? new List<string>()).Where(v => !string.IsNullOrEmpty(v)).ToList();
            if (settings.isRequired && value.Count == 0)
            {
                throw new ServerException(string.Format("{0} is required.", settings.title));
            }
            bool list = settings.customFieldType == CustomFieldType.Select || settings.customFieldType == CustomFieldType.SingleValueList ||
                settings.customFieldType == CustomFieldType.MultiValueList;
            if (list && value.Any(v => !settings.items.Contains(v)))
            {
                throw new ServerException(string.Format("{0} must be one of: {1}.", settings.title, string.Join(", ", settings.items)));
            }
            if (settings.customFieldType != CustomFieldType.MultiValueList && value.Count > 1)
            {
                throw new ServerException(string.Format("{0} takes one value.", settings.title));
            }
            if (!list && value.Any(v => v.Length < settings.minimumLength || (settings.maximumLength > 0 && v.Length > settings.maximumLength)))
            {
                throw new ServerException(string.Format("{0} must be {1} to {2} characters long.", settings.title, settings.minimumLength, settings.maximumLength));
            }
            values.RemoveAll(v => v.customFieldTitle == settings.title);
            values.Add(new CustomFieldSettingsTarget { customFieldTitle = settings.title, customFieldValue = value });
        }

        public bool DeleteReview(int reviewId)
        {
            return Do(login =>
            {
                using (login.Folder.Lock())
                {
                    var view = View(login, reviewId);
                    if (view.Review.phase != ReviewPhase.PLANNING || !view.CanAdminister)
                    {
                        throw new ServerException("Only a review in planning can be deleted, by its creator, authors or moderators.");
                    }
                    login.Folder.DeleteReview(reviewId);
                }
                InvalidateCachedData();
            });
        }

        public bool CancelReview(int reviewId)
        {
            return Change(reviewId, (login, view) =>
            {
                Require(view.WhyNotAllowedToCancel());
                view.Review.phaseBeforeCancel = view.Review.phase;
                view.Review.phase = ReviewPhase.CANCELLED;
                view.Review.completionDate = ReviewView.Now();
            });
        }

        /// <summary>
        /// Puts a cancelled review back into the phase it was cancelled in.
        /// </summary>
        public bool UncancelReview(int reviewId)
        {
            return Change(reviewId, (login, view) =>
            {
                Require(view.WhyNotAllowedToUncancel());
                view.Review.phase = view.Review.phaseBeforeCancel.Value;
                view.Review.phaseBeforeCancel = null;
                view.Review.completionDate = null;
            });
        }

        public bool ReopenReview(int reviewId)
        {
            return Change(reviewId, (login, view) =>
            {
                if (view.Review.phase != ReviewPhase.CANCELLED && view.Review.phase != ReviewPhase.REJECTED)
                {
                    throw new ServerException(string.Format("Review {0} is {1}; only cancelled or rejected reviews are reopened.", reviewId, view.Review.phase));
                }
                if (!view.CanAdminister)
                {
                    throw new ServerException("Only the review's creator, authors and moderators can reopen it.");
                }
                view.Review.phase = ReviewPhase.PLANNING;
                view.Review.completionDate = null;
            });
        }

        public bool RejectReview(int reviewId, string reason)
        {
            return Change(reviewId, (login, view) =>
            {
                Require(view.WhyNotAllowedToReject());
                view.Review.phase = ReviewPhase.REJECTED;
                view.Review.completionDate = ReviewView.Now();
                AddComment(login, view, new LocationRecord(), CommentType.CommentTypeReviewStateRejected, reason);
            });
        }

        #endregion

        #region phases

        public bool FinishReviewPhase(int reviewId, ReviewActivityType activityType)
        {
            return Change(reviewId, (login, view) =>
            {
                var review = view.Review;
                var reasons = view.WhyNotAllowedToFinish();
                if (reasons.Count > 0)
                {
                    throw new ServerException(string.Join(" ", reasons.Values));
                }
                switch (review.phase)
                {
                    case ReviewPhase.PLANNING:
                    case ReviewPhase.ANNOTATING:
                    case ReviewPhase.REWORK:
                        review.phase = ReviewPhase.INSPECTING;
                        foreach (var participant in review.participants.Where(view.IsInspector))
                        {
                            participant.state = AssignmentState.NOT_STARTED;
                        }
                        break;
                    case ReviewPhase.INSPECTING:
                        view.MyParticipation.state = AssignmentState.FINISHED;
                        if (review.participants.Where(view.IsInspector).All(p => p.state == AssignmentState.FINISHED))
                        {
                            if (review.defects.Any(d => d.state == DefectState.OPEN))
                            {
                                review.phase = ReviewPhase.REWORK;
                            }
                            else
                            {
                                review.phase = ReviewPhase.FINISHED;
                                review.completionDate = ReviewView.Now();
                                AddComment(login, view, new LocationRecord(), CommentType.CommentTypeReviewStateApproved, "The review is complete.");
                            }
                        }
                        break;
                }
            });
        }

        public bool MoveReviewToAnnotatePhase(int reviewId)
        {
            return Change(reviewId, (login, view) =>
            {
                Require(view.WhyNotAllowedToAnnotate());
                view.Review.phase = ReviewPhase.ANNOTATING;
            });
        }

        public bool WaitOnPhase(int reviewId, ReviewActivityType activityType)
        {
            return Change(reviewId, (login, view) =>
            {
                string key = activityType.ToString().Substring(0, 1) + activityType.ToString().Substring(1).ToLowerInvariant();
                string reason;
                if (view.WhyNotAllowedToWait().TryGetValue(key, out reason))
                {
                    throw new ServerException(reason);
                }
                view.MyParticipation.state = (AssignmentState)Enum.Parse(typeof(AssignmentState), "WAITING_" + activityType);
            });
        }

        /// <summary>
        /// Participants who wait for this activity, or for any, go back to inspecting.
        /// </summary>
        private static void Wake(ReviewRecord review, ReviewActivityType activity)
        {
            var woken = (AssignmentState)Enum.Parse(typeof(AssignmentState), "WAITING_" + activity);
            foreach (var participant in review.participants.Where(p => p.state == woken || p.state == AssignmentState.WAITING_ANY))
            {
                participant.state = AssignmentState.DISCUSSED;
            }
        }

        internal static void WakeOnUpload(ReviewRecord review)
        {
            Wake(review, ReviewActivityType.FILE);
        }

        public bool ElectronicSignatureSignReview(int reviewId, string userName, string password)
        {
            return Sign(reviewId, userName, password, true);
        }

        public bool ElectronicSignatureDeclineReview(int reviewId, string userName, string password)
        {
            return Sign(reviewId, userName, password, false);
        }

        private bool Sign(int reviewId, string userName, string password, bool signed)
        {
            return Change(reviewId, (login, view) =>
            {
                if (!string.Equals(userName, login.User.login, StringComparison.OrdinalIgnoreCase) ||
                    !string.Equals(password ?? string.Empty, login.User.password ?? string.Empty))
                {
                    throw new ServerException("The signature's user name or password is wrong.");
                }
                if (view.Review.phase != ReviewPhase.FINISHED || !view.Signers().Contains(login.User.id))
                {
                    throw new ServerException(string.Format("You are not asked to sign review {0}.", reviewId));
                }
                view.Review.signatures.RemoveAll(s => s.userId == login.User.id);
                view.Review.signatures.Add(new SignatureRecord { userId = login.User.id, signed = signed, date = ReviewView.Now() });
            });
        }

        #endregion

        #region participants

        public bool UpdateAssignments(int reviewId, List<Assignment> assignments)
        {
            return Change(reviewId, (login, view) =>
            {
                Require(view.WhyNotAllowedToChange());
                foreach (var assignment in assignments)
                {
                    string role = RoleName(view, assignment.role);
                    if (string.IsNullOrEmpty(assignment.user))
                    {
                        if (view.Group(assignment.poolGuid) == null)
                        {
                            throw new ServerException(string.Format("There is no group {0}.", assignment.poolGuid));
                        }
                        view.Review.participants.RemoveAll(p => p.userId == 0 && p.poolGuid == assignment.poolGuid);
                        view.Review.participants.Add(new ParticipantRecord { poolGuid = assignment.poolGuid, role = role });
                        continue;
                    }
                    var user = FindUser(login, assignment.user);
                    if (user.id != login.User.id && !view.CanAdminister)
                    {
                        throw new ServerException("Only the review's creator, authors and moderators can assign other users.");
                    }
                    var participant = view.Participation(user.id);
                    if (participant == null)
                    {
                        participant = new ParticipantRecord { userId = user.id };
                        view.Review.participants.Add(participant);
                    }
                    participant.role = role;
                }
            });
        }

        public bool RemoveAssignments(int reviewId, List<Assignment> assignments)
        {
            return Change(reviewId, (login, view) =>
            {
                foreach (var assignment in assignments)
                {
                    var participant = string.IsNullOrEmpty(assignment.user)
                        ? view.Review.participants.FirstOrDefault(p => p.userId == 0 && p.poolGuid == assignment.poolGuid)
                        : view.Participation(FindUser(login, assignment.user).id);
                    if (participant == null)
                    {
                        throw new ServerException(string.Format("The assignment is not part of review {0}.", reviewId));
                    }
                    Require(view.Participant(participant).whyNotAllowedToRemove);
                    view.Review.participants.Remove(participant);
                }
            });
        }

        /// <summary>
        /// The logged-in user takes a pool assignment of a group they belong to.
        /// </summary>
        public bool AssignReviewPool(int reviewId, Assignment assignment)
        {
            return Change(reviewId, (login, view) =>
            {
                var pool = view.Review.participants.FirstOrDefault(p => p.userId == 0 && p.poolGuid == assignment.poolGuid);
                if (pool == null)
                {
                    throw new ServerException(string.Format("Review {0} has no pool assignment for group {1}.", reviewId, assignment.poolGuid));
                }
                Require(view.Participant(pool).whyNotAllowedToTake);
                view.Review.participants.Remove(pool);
                var participant = view.Participation(login.User.id);
                if (participant == null)
                {
                    view.Review.participants.Add(new ParticipantRecord { userId = login.User.id, role = RoleName(view, assignment.role) });
                }
                else
                {
                    participant.role = RoleName(view, assignment.role);
                }
            });
        }

        public bool PokeParticipants(int reviewId, List<string> users, List<string> groups)
        {
            return Change(reviewId, (login, view) =>
            {
                if (view.MyParticipation == null)
                {
                    throw new ServerException("Only participants can poke.");
                }
                var poked = (users ?? new List<string>()).Select(u => FindUser(login, u).id).ToList();
                foreach (var participant in view.Review.participants)
                {
                    bool inGroup = (groups ?? new List<string>()).Any(g =>
                    {
                        var user = view.FindUser(participant.userId);
                        return g == participant.poolGuid || (user != null && view.IsMember(view.Group(g), user));
                    });
                    if ((poked.Contains(participant.userId) || inGroup) &&
                        (participant.state == AssignmentState.WAITING_POKE || participant.state == AssignmentState.WAITING_ANY))
                    {
                        participant.state = AssignmentState.DISCUSSED;
                    }
                }
            });
        }

        private static string RoleName(ReviewView view, Role role)
        {
            var settings = view.Template.roles.FirstOrDefault(r =>
            {
                try
                {
                    return ApiUtils.GetRoleBySystemName(r.systemName) == role;
                }
                catch (ArgumentException)
                {
                    return false;
                }
            });
            if (settings == null)
            {
                throw new ServerException(string.Format("The review's template has no {0} role.", role));
            }
            return settings.systemName;
        }

        private static UserRecord FindUser(Server.Login login, string user)
        {
            var found = login.Folder.Users.FirstOrDefault(u => u.id.ToString() == user ||
                string.Equals(u.login, user, StringComparison.OrdinalIgnoreCase));
            if (found == null)
            {
                throw new ServerException(string.Format("There is no user {0}.", user));
            }
            return found;
        }

        #endregion

        #region conversations

        public bool CreateReviewComment(int reviewId, string text)
        {
            return Comment(reviewId, new LocationRecord(), text);
        }

        public int CreateReviewDefect(int reviewId, string text, List<CustomField> customFields)
        {
            return Defect(reviewId, new LocationRecord(), text, customFields);
        }

        public bool MarkReviewConversationRead(int reviewId)
        {
            return MarkRead(reviewId, new LocationRecord());
        }

        public bool AcceptReviewConversation(int reviewId)
        {
            return Accept(reviewId, new LocationRecord());
        }

        public bool CreateOverallComment(int reviewId, int versionId, string filePath, string text)
        {
            return Comment(reviewId, FileLocation(reviewId, versionId, filePath, 0), text);
        }

        public int CreateOverallDefect(int reviewId, int versionId, string filePath, string text, List<CustomField> customFields)
        {
            return Defect(reviewId, FileLocation(reviewId, versionId, filePath, 0), text, customFields);
        }

        public bool MarkOverallConversationRead(int reviewId, string filePath, int versionId)
        {
            return MarkRead(reviewId, FileLocation(reviewId, versionId, filePath, 0));
        }

        public bool AcceptOverallConversation(int reviewId, string filePath, int versionId)
        {
            return Accept(reviewId, FileLocation(reviewId, versionId, filePath, 0));
        }

        public bool CreateLineComment(int reviewId, int versionId, string filePath, int line, string text)
        {
            return Comment(reviewId, FileLocation(reviewId, versionId, filePath, line), text);
        }

        public int CreateLineDefect(int reviewId, int versionId, string filePath, int line, string text, List<CustomField> customFields)
        {
            return Defect(reviewId, FileLocation(reviewId, versionId, filePath, line), text, customFields);
        }

        public bool MarkLineRead(int reviewId, string filePath, int versionId, int line)
        {
            return MarkRead(reviewId, FileLocation(reviewId, versionId, filePath, line));
        }

        public bool AcceptLine(int reviewId, string filePath, int versionId, int line)
        {
            return Accept(reviewId, FileLocation(reviewId, versionId, filePath, line));
        }

        /// <summary>
        /// A location in a file; the path is the given one or else the version's.
        /// </summary>
        private LocationRecord FileLocation(int reviewId, int versionId, string filePath, int line)
        {
            string path = filePath ?? Call(login => View(login, reviewId).GetVersion(versionId).path, null);
            return path == null ? null : new LocationRecord { path = path, line = line, versionId = versionId };
        }

        private bool Comment(int reviewId, LocationRecord location, string text)
        {
            return location != null && Change(reviewId, (login, view) =>
            {
                Require(view.WhyNotAllowedToChange());
                if (string.IsNullOrWhiteSpace(text))
                {
                    throw new ServerException("A comment needs text.");
                }
                AddComment(login, view, location, CommentType.CommentTypeRegular, text);
                Started(view);
            });
        }

        private int Defect(int reviewId, LocationRecord location, string text, List<CustomField> customFields)
        {
            int defectId = 0;
            bool created = location != null && Change(reviewId, (login, view) =>
            {
                Require(view.WhyNotAllowedToCreateDefect());
                if (string.IsNullOrWhiteSpace(text))
                {
                    throw new ServerException("A defect needs a description.");
                }
                var defect = new DefectRecord
                {
                    id = login.Folder.NextId("item"),
                    userId = login.User.id,
                    text = text,
                    state = DefectState.OPEN,
                    date = ReviewView.Now(),
                    location = location
                };
                SetDefectFields(view, defect, customFields, true);
                view.Review.defects.Add(defect);
                AddComment(login, view, location, CommentType.CommentTypeOpenDefect, string.Format("Defect {0} opened: {1}", defect.id, text));
                Started(view);
                defectId = defect.id;
            });
            return created ? defectId : 0;
        }

        private static void SetDefectFields(ReviewView view, DefectRecord defect, List<CustomField> customFields, bool checkRequired)
        {
            foreach (var field in customFields ?? new List<CustomField>())
            {
                SetValue(defect.customFields, view.Template.defectCustomFields, field);
            }
            var values = ReviewView.Values(defect.customFields, view.Template.defectCustomFields);
            var missing = view.Template.defectCustomFields.FirstOrDefault(f => f.isRequired &&
                !values.Any(v => v.customFieldTitle == f.title && v.customFieldValue.Count > 0));
            if (checkRequired && missing != null)
            {
                throw new ServerException(string.Format("{0} is required.", missing.title));
            }
        }

        private bool MarkRead(int reviewId, LocationRecord location)
        {
            return location != null && Change(reviewId, (login, view) =>
            {
                if (view.MyParticipation == null)
                {
                    throw new ServerException("Only participants have unread comments.");
                }
                foreach (var comment in view.CommentsAt(location).Where(c => !view.IsRead(c)))
                {
                    comment.readBy.Add(login.User.id);
                }
            });
        }

        private bool Accept(int reviewId, LocationRecord location)
        {
            return location != null && Change(reviewId, (login, view) =>
            {
                Require(view.WhyNotAllowedToAccept(location));
                AddComment(login, view, location, CommentType.CommentTypeAccepted, "Accepted");
                Started(view);
            });
        }

        private static void AddComment(Server.Login login, ReviewView view, LocationRecord location, CommentType type, string text)
        {
            view.Review.comments.Add(new CommentRecord
            {
                id = login.Folder.NextId("item"),
                userId = login.User.id,
                text = text,
                type = type,
                date = ReviewView.Now(),
                location = location
            });
            if (view.IsAuthor(login.User.id))
            {
                Wake(view.Review, ReviewActivityType.AUTHOR);
            }
        }

        /// <summary>
        /// An inspector who speaks up has started inspecting.
        /// </summary>
        private static void Started(ReviewView view)
        {
            var participant = view.MyParticipation;
            if (view.Review.phase == ReviewPhase.INSPECTING && participant != null && participant.state == AssignmentState.NOT_STARTED)
            {
                participant.state = AssignmentState.DISCUSSED;
            }
        }

        #endregion

        #region defects

        public bool MarkDefect(int defectId, DefectMarkType mark, string externalName)
        {
            return ChangeDefect(defectId, (login, view, defect) =>
            {
                CommentType type;
                switch (mark)
                {
                    case DefectMarkType.MARK_FIXED:
                        defect.state = DefectState.FIXED;
                        type = CommentType.CommentTypeFixedDefect;
                        break;
                    case DefectMarkType.MARK_EXTERNAL:
                        if (string.IsNullOrWhiteSpace(externalName))
                        {
                            throw new ServerException("An externally tracked defect needs the external name.");
                        }
                        defect.state = DefectState.EXTERNAL;
                        defect.externalName = externalName;
                        type = CommentType.CommentTypeTrackedDefect;
                        break;
                    case DefectMarkType.MARK_PUSHED_BACK_FROM_EXTERNAL:
                        defect.state = DefectState.OPEN;
                        defect.externalName = null;
                        type = CommentType.CommentTypeRebuttedDefect;
                        break;
                    default:
                        defect.state = DefectState.OPEN;
                        type = CommentType.CommentTypeUnresolvedDefect;
                        break;
                }
                AddComment(login, view, defect.location, type, string.Format("Defect {0} is {1}", defect.id, defect.state));
            });
        }

        public bool EditDefect(int defectId, string text, List<CustomField> customFields)
        {
            return ChangeDefect(defectId, (login, view, defect) =>
            {
                if (defect.userId != login.User.id && !view.CanAdminister)
                {
                    throw new ServerException("Only the defect's creator can edit it.");
                }
                if (!string.IsNullOrWhiteSpace(text))
                {
                    defect.text = text;
                }
                SetDefectFields(view, defect, customFields, true);
            });
        }

        public bool DeleteDefect(int defectId)
        {
            return ChangeDefect(defectId, (login, view, defect) =>
            {
                if (defect.userId != login.User.id && !view.CanAdminister)
                {
                    throw new ServerException("Only the defect's creator can delete it.");
                }
                view.Review.defects.Remove(defect);
            });
        }

        private bool ChangeDefect(int defectId, Action<Server.Login, ReviewView, DefectRecord> change)
        {
            int reviewId = Call(login => login.Folder.Reviews.Where(r => r.defects.Any(d => d.id == defectId))
                .Select(r => r.id).FirstOrDefault(), 0);
            if (reviewId == 0)
            {
                return Do(login =>
                {
                    throw new ServerException(string.Format("There is no defect {0}.", defectId));
                });
            }
            return Change(reviewId, (login, view) =>
            {
                Require(view.WhyNotAllowedToChange());
                change(login, view, view.Review.defects.First(d => d.id == defectId));
            });
        }

        #endregion

        #region checklist, annotations and links

        public bool SetChecklistItemStatus(int reviewId, ReviewChecklistItem item)
        {
            return Change(reviewId, (login, view) =>
            {
                Require(view.WhyNotAllowedToChange());
                var record = view.Review.checklist.FirstOrDefault(c => c.id == item.id);
                if (record == null)
                {
                    throw new ServerException(string.Format("Review {0} has no checklist item {1}.", reviewId, item.id));
                }
                record.@checked = item.@checked;
                record.userId = login.User.id;
                record.dateModified = ReviewView.Now();
            });
        }

        public bool SetFileAnnotation(int reviewId, int versionId, string filePath, string annotation)
        {
            return Change(reviewId, (login, view) =>
            {
                var version = view.GetVersion(versionId);
                if (filePath != null && !string.Equals(filePath, version.path, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ServerException(string.Format("Version {0} is not a version of {1}.", versionId, filePath));
                }
                if (!view.IsAuthor(login.User.id) && view.Review.creatorId != login.User.id)
                {
                    throw new ServerException("Only authors can annotate files.");
                }
                version.annotation = annotation;
            });
        }

        public bool AddRemoteSystemLink(int reviewId, int remoteSystemId, string url)
        {
            return Change(reviewId, (login, view) =>
            {
                Require(view.WhyNotAllowedToChange());
                if (!view.Template.remoteSystemLinksEnabled)
                {
                    throw new ServerException("The review's template does not allow links to remote systems.");
                }
                var system = login.Folder.RemoteSystems.FirstOrDefault(s => s.id == remoteSystemId);
                if (system == null)
                {
                    throw new ServerException(string.Format("There is no remote system {0}.", remoteSystemId));
                }
                if (string.IsNullOrWhiteSpace(url))
                {
                    throw new ServerException("A link needs a URL.");
                }
                var link = new LinkRecord { id = login.Folder.NextId("item"), remoteSystemId = remoteSystemId, url = url.Trim() };
                Refresh(system, link);
                view.Review.links.Add(link);
            });
        }

        /// <summary>
        /// Records a link a remote system asked for, such as an RTC work item pointing here.
        /// </summary>
        internal bool AddLink(int reviewId, string url, string title, string status)
        {
            return Change(reviewId, (login, view) =>
            {
                Require(view.WhyNotAllowedToChange());
                view.Review.links.RemoveAll(l => l.remoteSystemId == 0 && l.url == url);
                view.Review.links.Add(new LinkRecord { id = login.Folder.NextId("item"), url = url, title = title, status = status });
            });
        }

        public bool RefreshRemoteSystemLink(int linkId)
        {
            return ChangeLink(linkId, (login, view, link) =>
            {
                var system = login.Folder.RemoteSystems.FirstOrDefault(s => s.id == link.remoteSystemId);
                if (system == null)
                {
                    throw new ServerException(string.Format("Link {0} belongs to no remote system.", linkId));
                }
                Refresh(system, link);
            });
        }

        public bool RemoveRemoteSystemLink(int linkId)
        {
            return ChangeLink(linkId, (login, view, link) =>
            {
                Require(view.WhyNotAllowedToChange());
                view.Review.links.Remove(link);
            });
        }

        private static void Refresh(RemoteSystemRecord system, LinkRecord link)
        {
            var item = system.items.FirstOrDefault(i => string.Equals(i.url, link.url, StringComparison.OrdinalIgnoreCase));
            link.title = item == null ? link.url : item.title;
            link.status = item == null ? null : item.status;
        }

        private bool ChangeLink(int linkId, Action<Server.Login, ReviewView, LinkRecord> change)
        {
            int reviewId = Call(login => login.Folder.Reviews.Where(r => r.links.Any(l => l.id == linkId))
                .Select(r => r.id).FirstOrDefault(), 0);
            if (reviewId == 0)
            {
                return Do(login =>
                {
                    throw new ServerException(string.Format("There is no link {0}.", linkId));
                });
            }
            return Change(reviewId, (login, view) => change(login, view, view.Review.links.First(l => l.id == linkId)));
        }

        #endregion

        /// <summary>
        /// Loads the review under the folder's lock, lets the change act on it and saves it.
        /// </summary>
        private bool Change(int reviewId, Action<Server.Login, ReviewView> change)
        {
            bool changed = Do(login =>
            {
                using (login.Folder.Lock())
                {
                    var view = View(login, reviewId);
                    change(login, view);
                    login.Folder.SaveReview(view.Review);
                }
            });
            if (changed)
            {
                InvalidateCachedData();
            }
            return changed;
        }

        private static void Require(string whyNotAllowed)
        {
            if (!string.IsNullOrEmpty(whyNotAllowed))
            {
                throw new ServerException(whyNotAllowed);
            }
        }

        private static string Global(ServerSettings settings, string name)
        {
            string value;
            return settings.globals.TryGetValue(name, out value) ? value : null;
        }
    }
}
