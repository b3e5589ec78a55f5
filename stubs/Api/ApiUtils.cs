// Stand-in for the review server client library's helpers (RalneRex.Collaborator.Api.ApiUtils and
// StringUtils): they turn the server's strings into the client's enums and display texts and
// back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using RalneRex.Collaborator.Api.Json.Client;
using RalneRex.Collaborator.Api.Json.Group;
using RalneRex.Collaborator.Api.Json.Review;

namespace RalneRex.Collaborator.Api
{
    public static class ApiUtils
    {
        /// <summary>
        /// An assignment state as the participant list shows it.
        /// </summary>
        public enum AssignmentShortState
        {
            None,
            NotStarted,
            InProgress,
            Waiting,
            Approved
        }

        private static readonly string[][] _accessPolicies =
        {
            new[] { "ANYONE", "Anyone" },
            new[] { "PARTICIPANTS", "Participants only" },
            new[] { "GROUP", "Group members only" },
            new[] { "GROUP_AND_PARTICIPANTS", "Group members and participants" }
        };

        private static readonly Dictionary<string, Role> _roleSystemNames = new Dictionary<string, Role>(StringComparer.OrdinalIgnoreCase)
        {
            { "author", Role.Author },
            { "reviewer", Role.Reviewer },
            { "moderator", Role.Member },
            { "observer", Role.Observer }
        };

        #region dates and addresses

        /// <summary>
        /// ISO 8601 in UTC, e.g. 2024-05-01T10:20:30.000Z.
        /// </summary>
        public static string GetJsonSafeDateTime(DateTime dateTime)
        {
            var utc = dateTime.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(dateTime, DateTimeKind.Utc) : dateTime.ToUniversalTime();
            return utc.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
        }

        public static string GetReviewUrl(int reviewId)
        {
            return GetReviewUrl(reviewId, Server.Instance);
        }

        /// <summary>
        /// The address of the review's file in the server's folder.
        /// </summary>
        public static string GetReviewUrl(int reviewId, IServer server)
        {
            string folder = ServerFolder.GetPath((server ?? Server.Instance).SessionInfo.ServerURL) ?? string.Empty;
            return new Uri(Path.Combine(Path.GetFullPath(folder), "reviews", reviewId + ".json")).AbsoluteUri;
        }

        /// <summary>
        /// The review's address below the server URL as the session spells it, with the review id
        /// as the reviewId parameter.
        /// </summary>
        public static string GetLegacyReviewUrl(int reviewId, IServer server)
        {
            string url = (server ?? Server.Instance).SessionInfo.ServerURL ?? string.Empty;
            return string.Format("{0}/review?reviewId={1}", url.TrimEnd('/', '\\'), reviewId);
        }

        #endregion

        #region roles and assignments

        public static Role GetRole(string role)
        {
            Role result;
            if (!string.IsNullOrWhiteSpace(role) && Enum.TryParse(role.Trim(), true, out result) && !role.Trim().All(char.IsDigit))
            {
                return result;
            }
            return GetRoleBySystemName(role);
        }

        public static Role GetRoleBySystemName(string systemName)
        {
            Role result;
            if (systemName == null || !_roleSystemNames.TryGetValue(systemName.Trim(), out result))
            {
                throw new ArgumentException(string.Format("Unknown role '{0}'.", systemName));
            }
            return result;
        }

        public static AssignmentState? GetAssignmentState(string state)
        {
            AssignmentState result;
            if (!string.IsNullOrWhiteSpace(state) && Enum.TryParse(state.Trim(), true, out result))
            {
                return result;
            }
            return null;
        }

        public static string GetAssignmentStateFriendlyName(AssignmentState? state)
        {
            if (!state.HasValue)
            {
                return "Not participating";
            }
            switch (state.Value)
            {
                case AssignmentState.NOT_STARTED:
                    return "Not started";
                case AssignmentState.DISCUSSED:
                    return "In progress";
                case AssignmentState.WAITING_ANY:
                    return "Waiting for any activity";
                case AssignmentState.WAITING_AUTHOR:
                    return "Waiting for the author";
                case AssignmentState.WAITING_FILE:
                    return "Waiting for new files";
                case AssignmentState.WAITING_POKE:
                    return "Waiting for a poke";
                default:
                    return "Finished";
            }
        }

        public static AssignmentShortState GetAssignmentShortState(AssignmentState? state)
        {
            if (!state.HasValue)
            {
                return AssignmentShortState.None;
            }
            switch (state.Value)
            {
                case AssignmentState.NOT_STARTED:
                    return AssignmentShortState.NotStarted;
                case AssignmentState.DISCUSSED:
                    return AssignmentShortState.InProgress;
                case AssignmentState.FINISHED:
                    return AssignmentShortState.Approved;
                default:
                    return AssignmentShortState.Waiting;
            }
        }

        public static string GetAssignmentShortStateFriendlyName(AssignmentShortState state)
        {
            switch (state)
            {
                case AssignmentShortState.NotStarted:
                    return "Not started";
                case AssignmentShortState.InProgress:
                    return "In progress";
                case AssignmentShortState.Waiting:
                    return "Waiting";
                case AssignmentShortState.Approved:
                    return "Approved";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// What a waiting participant waits for; null when not waiting.
        /// </summary>
        public static ReviewActivityType? GetReviewActivityType(AssignmentState? state)
        {
            switch (state)
            {
                case AssignmentState.WAITING_ANY:
                    return ReviewActivityType.ANY;
                case AssignmentState.WAITING_AUTHOR:
                    return ReviewActivityType.AUTHOR;
                case AssignmentState.WAITING_FILE:
                    return ReviewActivityType.FILE;
                case AssignmentState.WAITING_POKE:
                    return ReviewActivityType.POKE;
                default:
                    return null;
            }
        }

        /// <summary>
        /// An activity by name ("Any", "Author", "File", "Poke"); null for other names.
        /// </summary>
        public static ReviewActivityType? GetReviewActivityType(string activity)
        {
            ReviewActivityType result;
            if (!string.IsNullOrWhiteSpace(activity) && Enum.TryParse(activity.Trim(), true, out result) && !activity.Trim().All(char.IsDigit))
            {
                return result;
            }
            return null;
        }

        public static bool IsReviewPhaseTerminal(ReviewPhase phase)
        {
            return phase == ReviewPhase.FINISHED || phase == ReviewPhase.CANCELLED || phase == ReviewPhase.REJECTED;
        }

        #endregion

        #region groups and access

        public static GroupDescription GetGroupDescription(string title, List<GroupDescription> groups)
        {
            return (groups ?? new List<GroupDescription>()).FirstOrDefault(g => string.Equals(g.title, title, StringComparison.CurrentCultureIgnoreCase));
        }

        public static string GetGroupGuid(string title, List<GroupDescription> groups)
        {
            var group = GetGroupDescription(title, groups);
            return group == null ? null : group.guid;
        }

        public static string GetGroupGuid(string title, int reviewId, IServer server)
        {
            return GetGroupGuid(title, server.GroupService.GetGroupList(reviewId));
        }

        /// <summary>
        /// The display names of the access policies the server allows (a comma-separated list of
        /// policies; all of them when empty).
        /// </summary>
        public static List<string> GetAccessPolicyDisplayList(string accessAllowed)
        {
            return AllowedAccessPolicies(accessAllowed).Select(GetAccessPolicyFriendlyName).ToList();
        }

        public static string GetAccessPolicyFriendlyName(string accessPolicy)
        {
            var policy = _accessPolicies.FirstOrDefault(p => string.Equals(p[0], accessPolicy, StringComparison.OrdinalIgnoreCase));
            return policy == null ? accessPolicy : policy[1];
        }

        public static string GetAccessPolicy(string friendlyName)
        {
            var policy = _accessPolicies.FirstOrDefault(p => string.Equals(p[1], friendlyName, StringComparison.CurrentCultureIgnoreCase));
            return policy == null ? friendlyName : policy[0];
        }

        internal static List<string> AllowedAccessPolicies(string accessAllowed)
        {
            var allowed = (accessAllowed ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Trim().ToUpperInvariant())
                .Where(p => _accessPolicies.Any(known => known[0] == p))
                .ToList();
            return allowed.Count > 0 ? allowed : _accessPolicies.Select(p => p[0]).ToList();
        }

        #endregion

        #region conversations

        public static ChangeType GetChangeType(string changeType)
        {
            return Parse(changeType, ChangeType.None);
        }

        public static CommentType GetCommentType(string commentType)
        {
            return Parse(commentType, CommentType.CommentTypeRegular);
        }

        public static PublishState GetPublishState(string publishState)
        {
            return Parse(publishState, PublishState.PUBLISHED);
        }

        public static DefectState GetDefectState(string defectState)
        {
            return Parse(defectState, DefectState.OPEN);
        }

        public static LocatorType GetLocatorType(string locatorType)
        {
            return Parse(locatorType, LocatorType.review);
        }

        public static string GetLocatorTypeFriendlyName(LocatorType locatorType)
        {
            switch (locatorType)
            {
                case LocatorType.overall:
                    return "Overall";
                case LocatorType.line:
                    return "Line";
                default:
                    return "Review";
            }
        }

        /// <summary>
        /// "Review", "Overall", or "Line 12" (with the file's name before it when given).
        /// </summary>
        public static string GetLocationDisplayString(Locator locator, string filePath)
        {
            if (locator == null)
            {
                return string.Empty;
            }
            var type = GetLocatorType(locator.type);
            if (type != LocatorType.line)
            {
                return GetLocatorTypeFriendlyName(type);
            }
            string line = string.Format("{0} {1}", GetLocatorTypeFriendlyName(type), locator.lineNumber);
            return string.IsNullOrEmpty(filePath) ? line : string.Format("{0}, {1}", Path.GetFileName(filePath), line);
        }

        public static UserThreadState GetUserThreadState(string state)
        {
            return Parse(state, UserThreadState.Opened);
        }

        public static string GetUserThreadStateFriendlyName(UserThreadState state)
        {
            switch (state)
            {
                case UserThreadState.Closed:
                    return "Accepted";
                case UserThreadState.Defect:
                    return "Open defect";
                case UserThreadState.DefectFixed:
                    return "Defect fixed";
                case UserThreadState.DefectVerified:
                    return "Fix verified";
                default:
                    return "Commented";
            }
        }

        private static T Parse<T>(string value, T unknown) where T : struct
        {
            T result;
            return !string.IsNullOrWhiteSpace(value) && Enum.TryParse(value.Trim(), true, out result) ? result : unknown;
        }

        #endregion
    }

    public static class StringUtils
    {
        public static class Character
        {
            public const string NewLine = "\r\n";
        }

        public static string EmptyIfNull(string value)
        {
            return value ?? string.Empty;
        }

        /// <summary>
        /// Cuts the text to maxLength characters, ending it with "..." when it was longer.
        /// </summary>
        public static string Abbreviate(string value, int maxLength)
        {
            if (value == null || value.Length <= maxLength)
            {
                return value;
            }
            return maxLength <= 3 ? value.Substring(0, maxLength) : value.Substring(0, maxLength - 3) + "...";
        }
    }
}
