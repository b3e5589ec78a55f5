// Stand-in for the review server client library's services (RalneRex.Collaborator.Api.Adapters):
// users, groups, server settings, the session log and file comparisons, each answered from the
// server's folder.
using System;
using System.Collections.Generic;
using System.Linq;
using RalneRex.Collaborator.Api.Json.DiffViewer;
using RalneRex.Collaborator.Api.Json.Group;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.User;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.Api.Adapters.Interfaces
{
    public interface IUserService
    {
        /// <summary>
        /// The reviews that are open for the logged-in user, with what is next for each.
        /// </summary>
        List<ActionItem> GetActionItems();

        UserInfo GetUserInfo();

        List<UserInfo> GetUserList(bool forceUpdate);

        bool DismissCommitTodo(int reviewId);
    }

    public interface IGroupService
    {
        List<GroupDescription> GetGroupList(int reviewId);

        List<GroupMemberDescription> GetMemberList(string groupGuid);
    }

    public interface IServerInfoService
    {
        bool GetAllowAdminReviews();

        string GetSystemGlobalValue(string name);

        List<ReviewRemoteSystem> GetRemoteSystems();
    }

    public interface ISessionService
    {
        /// <summary>
        /// Where login errors are reported.
        /// </summary>
        ILogger Log { get; }
    }

    public interface IDiffViewerService
    {
        List<FilesCompareInformation> GetFilesCompareInformation(int reviewId, int versionId);
    }
}

namespace RalneRex.Collaborator.Api
{
    using RalneRex.Collaborator.Api.Adapters.Interfaces;

    /// <summary>
    /// Runs calls as the logged-in user; a broken rule is reported to the log and the call
    /// returns its failure value.
    /// </summary>
    internal abstract class ServiceBase
    {
        private readonly Server _server;
        private readonly Logger _log;

        protected ServiceBase(Server server)
        {
            _server = server;
            _log = new Logger(GetType());
        }

        public ILogger Log
        {
            get { return _log; }
        }

        /// <summary>
        /// The message of the last call that failed, empty after a call that succeeded.
        /// </summary>
        public string LastError { get; private set; }

        protected Server Server
        {
            get { return _server; }
        }

        protected T Call<T>(Func<Server.Login, T> call, T failed)
        {
            try
            {
                var login = _server.EnsureLoggedIn();
                var result = call(login);
                LastError = string.Empty;
                return result;
            }
            catch (ServerException e)
            {
                LastError = e.Message;
                Server.Report(_log, e.Message);
                return failed;
            }
        }

        protected bool Do(Action<Server.Login> call)
        {
            return Call(login =>
            {
                call(login);
                return true;
            }, false);
        }
    }

    internal sealed class SessionService : ISessionService
    {
        private readonly Logger _log = new Logger(typeof(SessionService));

        public ILogger Log
        {
            get { return _log; }
        }
    }

    internal sealed class UserService : ServiceBase, IUserService
    {
        private List<UserInfo> _users;

        public UserService(Server server) : base(server)
        {
        }

        public List<ActionItem> GetActionItems()
        {
            return Call(login =>
            {
                var items = new List<ActionItem>();
                foreach (var review in login.Folder.Reviews)
                {
                    var view = new ReviewView(login.Folder, login.User, review);
                    var participant = view.MyParticipation;
                    bool pooled = review.participants.Any(p => p.userId == 0 && view.IsMember(view.Group(p.poolGuid), login.User));
                    if (participant == null && review.creatorId != login.User.id && !pooled)
                    {
                        continue;
                    }
                    bool commitTodo = view.CommitTodo(login.User.id);
                    if (view.IsTerminal && !commitTodo)
                    {
                        continue;
                    }
                    bool action;
                    string next = NextAction(view, participant, commitTodo, out action);
                    bool incoming = participant != null && view.RoleOf(participant) != Role.Author;
                    items.Add(new ActionItem
                    {
                        reviewId = review.id,
                        reviewText = review.title,
                        roleText = incoming ? view.RoleSettingsOf(participant).name : string.Empty,
                        nextActionText = next,
                        requiresUserAction = action,
                        reviewNeedsCommit = commitTodo,
                        text = string.Format("{0}: Review #{1}: {2}", next, review.id, review.title)
                    });
                }
                return items;
            }, null);
        }

        private static string NextAction(ReviewView view, ParticipantRecord participant, bool commitTodo, out bool action)
        {
            var review = view.Review;
            bool author = participant != null && view.RoleOf(participant) == Role.Author;
            action = true;
            if (commitTodo)
            {
                return "Commit the reviewed changes";
            }
            switch (review.phase)
            {
                case ReviewPhase.PLANNING:
                    if (view.CanAdminister)
                    {
                        return "Begin the review";
                    }
                    break;
                case ReviewPhase.ANNOTATING:
                    if (author)
                    {
                        return "Annotate the materials";
                    }
                    break;
                case ReviewPhase.INSPECTING:
                    if (participant != null && view.IsInspector(participant))
                    {
                        if (participant.state == Json.Client.AssignmentState.NOT_STARTED || participant.state == Json.Client.AssignmentState.DISCUSSED)
                        {
                            return "Inspect the materials";
                        }
                        action = false;
                        return participant.state == Json.Client.AssignmentState.FINISHED ? "Finished inspecting" : "Waiting";
                    }
                    if (participant == null)
                    {
                        return "Take the pool assignment";
                    }
                    break;
                case ReviewPhase.REWORK:
                    if (author)
                    {
                        return "Fix the defects";
                    }
                    break;
            }
            action = false;
            return "Waiting for " + review.phase.ToString().ToLowerInvariant();
        }

        public UserInfo GetUserInfo()
        {
            return Call(login => ReviewView.ToUserInfo(login.User), null);
        }

        public List<UserInfo> GetUserList(bool forceUpdate)
        {
            return Call(login =>
            {
                if (_users == null || forceUpdate)
                {
                    _users = login.Folder.Users.Select(ReviewView.ToUserInfo).ToList();
                }
                return _users;
            }, null);
        }

        public bool DismissCommitTodo(int reviewId)
        {
            return Do(login =>
            {
                using (login.Folder.Lock())
                {
                    var review = login.Folder.GetReview(reviewId);
                    if (!new ReviewView(login.Folder, login.User, review).CommitTodo(login.User.id))
                    {
                        throw new ServerException(string.Format("Review {0} has nothing for you to commit.", reviewId));
                    }
                    review.commitDismissedBy.Add(login.User.id);
                    login.Folder.SaveReview(review);
                }
            });
        }
    }

    internal sealed class GroupService : ServiceBase, IGroupService
    {
        public GroupService(Server server) : base(server)
        {
        }

        /// <summary>
        /// The enabled groups; for an existing review, the review's own group comes first.
        /// </summary>
        public List<GroupDescription> GetGroupList(int reviewId)
        {
            return Call(login =>
            {
                string reviewGroup = reviewId > 0 ? login.Folder.GetReview(reviewId).groupGuid : null;
                return login.Folder.Groups
                    .Where(g => g.enabled)
                    .OrderBy(g => string.Equals(g.guid, reviewGroup, StringComparison.OrdinalIgnoreCase) ? 0 : 1)
                    .Select(ReviewView.ToGroupDescription)
                    .ToList();
            }, null);
        }

        public List<GroupMemberDescription> GetMemberList(string groupGuid)
        {
            return Call(login =>
            {
                var group = login.Folder.Groups.FirstOrDefault(g => string.Equals(g.guid, groupGuid, StringComparison.OrdinalIgnoreCase));
                if (group == null)
                {
                    throw new ServerException(string.Format("There is no group {0}.", groupGuid));
                }
                var users = login.Folder.Users;
                return group.members
                    .Select(m => users.FirstOrDefault(u => string.Equals(u.login, m, StringComparison.OrdinalIgnoreCase)))
                    .Where(u => u != null)
                    .Select(u => new GroupMemberDescription { guid = ReviewView.ToUserInfo(u).guid })
                    .ToList();
            }, null);
        }
    }

    internal sealed class ServerInfoService : ServiceBase, IServerInfoService
    {
        public ServerInfoService(Server server) : base(server)
        {
        }

        public bool GetAllowAdminReviews()
        {
            return Call(login => login.Folder.Settings.allowAdminReviews, false);
        }

        public string GetSystemGlobalValue(string name)
        {
            return Call(login =>
            {
                string value;
                return login.Folder.Settings.globals.TryGetValue(name, out value) ? value : null;
            }, null);
        }

        public List<ReviewRemoteSystem> GetRemoteSystems()
        {
            return Call(login => login.Folder.RemoteSystems
                .Select(r => new ReviewRemoteSystem { id = r.id, title = r.title, type = r.type })
                .ToList(), null);
        }
    }

    internal sealed class DiffViewerService : ServiceBase, IDiffViewerService
    {
        public DiffViewerService(Server server) : base(server)
        {
        }

        /// <summary>
        /// Compare type 1: the version against the version it changed (0 when it is the first).
        /// </summary>
        public List<FilesCompareInformation> GetFilesCompareInformation(int reviewId, int versionId)
        {
            return Call(login =>
            {
                var view = new ReviewView(login.Folder, login.User, login.Folder.GetReview(reviewId));
                var version = view.GetVersion(versionId);
                var previous = view.PreviousVersion(version);
                return new List<FilesCompareInformation>
                {
                    new FilesCompareInformation
                    {
                        compareType = 1,
                        previousVersionId = previous == null ? 0 : previous.id,
                        currentVersionId = version.id
                    }
                };
            }, null);
        }
    }
}
