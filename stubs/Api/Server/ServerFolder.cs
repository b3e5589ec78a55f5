// Stand-in for the review server itself: its data lives in a folder on this machine. What an
// administrator keeps is read from users.json, groups.json, templates.json, remote-systems.json
// and server.json; what the client creates is written to reviews/<id>.json, with file contents in
// content/<md5>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using RalneRex.Collaborator.Api.Json.Client;
using RalneRex.Collaborator.Api.Json.Group;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.SystemAdmin;

namespace RalneRex.Collaborator.Api
{
    /// <summary>
    /// A rule of the server was broken, or the server cannot be reached; the message says which.
    /// </summary>
    internal class ServerException : Exception
    {
        public ServerException(string message) : base(message)
        {
        }
    }

    #region records kept by the administrator

    internal class UserRecord
    {
        public int id { get; set; }
        public string login { get; set; }
        public string password { get; set; }
        public string fullName { get; set; }
        public string email { get; set; }
        public string guid { get; set; }
        public bool admin { get; set; }
        public bool enabled { get; set; } = true;
    }

    internal class GroupRecord : GroupDescription
    {
        /// <summary>
        /// Logins of the members.
        /// </summary>
        public List<string> members { get; set; } = new List<string>();
    }

    internal class TemplateRecord : ReviewTemplate
    {
        /// <summary>
        /// Titles of the checklist items every review made from this template starts with.
        /// </summary>
        public List<string> checklist { get; set; } = new List<string>();
    }

    internal class RemoteSystemItemRecord
    {
        public string url { get; set; }
        public string title { get; set; }
        public string status { get; set; }
    }

    internal class RemoteSystemRecord : ReviewRemoteSystem
    {
        /// <summary>
        /// The items the remote system knows, looked up by URL when a link is added or refreshed.
        /// </summary>
        public List<RemoteSystemItemRecord> items { get; set; } = new List<RemoteSystemItemRecord>();
    }

    internal class ServerSettings
    {
        public string version { get; set; }
        public int minimumClientBuild { get; set; }
        public int defaultTemplateId { get; set; }
        public bool allowAdminReviews { get; set; }
        public bool archiveInAnyPhase { get; set; }
        public string signPrompt { get; set; }
        public string declinePrompt { get; set; }
        public Dictionary<string, string> globals { get; set; } = new Dictionary<string, string>();
    }

    #endregion

    #region records written by the client's calls

    /// <summary>
    /// Where a comment or defect sits: on the review (no path), on a file (line 0) or on a line.
    /// </summary>
    internal class LocationRecord
    {
        public string path { get; set; }
        public int line { get; set; }
        public int versionId { get; set; }

        public bool SameConversation(LocationRecord other)
        {
            return string.Equals(path, other.path, StringComparison.OrdinalIgnoreCase) && line == other.line;
        }
    }

    internal class ParticipantRecord
    {
        public int userId { get; set; }
        public string poolGuid { get; set; }
        public string role { get; set; }
        public AssignmentState state { get; set; }
        public List<CustomFieldSettingsTarget> customFields { get; set; } = new List<CustomFieldSettingsTarget>();
    }

    internal class VersionRecord
    {
        public int id { get; set; }
        public string path { get; set; }
        public string localPath { get; set; }
        public string scmPath { get; set; }
        public string scmVersionName { get; set; }
        public string md5 { get; set; }
        public Json.Review.Action action { get; set; }
        public Source source { get; set; }
        public bool isBase { get; set; }
        public int baseVersionId { get; set; }
        public string annotation { get; set; }
    }

    internal class ChangelistRecord
    {
        public int id { get; set; }
        public ScmToken scmToken { get; set; }
        public List<string> scmConnectionParameters { get; set; } = new List<string>();
        public CommitInfo commitInfo { get; set; }
        public bool postCommit { get; set; }
        public int uploaderId { get; set; }
        public List<VersionRecord> versions { get; set; } = new List<VersionRecord>();
    }

    internal class CommentRecord
    {
        public int id { get; set; }
        public int userId { get; set; }
        public string text { get; set; }
        public CommentType type { get; set; }
        public string date { get; set; }
        public LocationRecord location { get; set; }
        public List<int> readBy { get; set; } = new List<int>();
    }

    internal class DefectRecord
    {
        public int id { get; set; }
        public int userId { get; set; }
        public string text { get; set; }
        public DefectState state { get; set; }
        public string externalName { get; set; }
        public string date { get; set; }
        public LocationRecord location { get; set; }
        public List<CustomFieldSettingsTarget> customFields { get; set; } = new List<CustomFieldSettingsTarget>();
    }

    internal class ChecklistRecord
    {
        public int id { get; set; }
        public string title { get; set; }
        public bool @checked { get; set; }
        public int userId { get; set; }
        public string dateModified { get; set; }
        public List<CustomFieldSettingsTarget> customFields { get; set; } = new List<CustomFieldSettingsTarget>();
    }

    internal class LinkRecord
    {
        public int id { get; set; }
        public int remoteSystemId { get; set; }
        public string url { get; set; }
        public string title { get; set; }
        public string status { get; set; }
    }

    internal class SignatureRecord
    {
        public int userId { get; set; }
        public bool signed { get; set; }
        public string date { get; set; }
    }

    internal class ReviewRecord
    {
        public int id { get; set; }
        public string title { get; set; }
        public int creatorId { get; set; }
        public int templateId { get; set; }
        public string groupGuid { get; set; }
        public string accessPolicy { get; set; }
        public DateTime? deadline { get; set; }
        public ReviewPhase phase { get; set; }
        public ReviewPhase? phaseBeforeCancel { get; set; }
        public string creationDate { get; set; }
        public string completionDate { get; set; }
        public List<CustomFieldSettingsTarget> customFields { get; set; } = new List<CustomFieldSettingsTarget>();
        public List<ParticipantRecord> participants { get; set; } = new List<ParticipantRecord>();
        public List<ChangelistRecord> changelists { get; set; } = new List<ChangelistRecord>();
        public List<CommentRecord> comments { get; set; } = new List<CommentRecord>();
        public List<DefectRecord> defects { get; set; } = new List<DefectRecord>();
        public List<ChecklistRecord> checklist { get; set; } = new List<ChecklistRecord>();
        public List<LinkRecord> links { get; set; } = new List<LinkRecord>();
        public List<SignatureRecord> signatures { get; set; } = new List<SignatureRecord>();
        public List<int> commitDismissedBy { get; set; } = new List<int>();

        public IEnumerable<VersionRecord> Versions
        {
            get { return changelists.SelectMany(cl => cl.versions); }
        }
    }

    #endregion

    /// <summary>
    /// The server's folder: reads what the administrator keeps and reads and writes what the
    /// client creates. Changes are made under a lock file, so a console client can share it.
    /// </summary>
    internal sealed class ServerFolder
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            NullValueHandling = NullValueHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new StringEnumConverter() }
        };

        private readonly string _root;

        private ServerFolder(string root)
        {
            _root = root;
        }

        public string Root
        {
            get { return _root; }
        }

        /// <summary>
        /// Opens the folder a server URL names: a file: URL or a local path. Any other URL, or a
        /// folder that does not exist, is refused like an unreachable server.
        /// </summary>
        public static ServerFolder Open(string serverUrl)
        {
            string path = GetPath(serverUrl);
            if (path == null || !Directory.Exists(path))
            {
                throw new ServerException(string.Format("Unable to connect to the server at '{0}'.", serverUrl));
            }
            return new ServerFolder(Path.GetFullPath(path));
        }

        public static string GetPath(string serverUrl)
        {
            if (string.IsNullOrWhiteSpace(serverUrl))
            {
                return null;
            }
            string url = serverUrl.Trim();
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && !uri.IsFile)
            {
                // http, https and the like name a remote machine.
                return null;
            }
            return uri != null ? uri.LocalPath : url;
        }

        #region administrator's data

        public List<UserRecord> Users
        {
            get { return Read<List<UserRecord>>("users.json") ?? new List<UserRecord>(); }
        }

        public List<GroupRecord> Groups
        {
            get { return Read<List<GroupRecord>>("groups.json") ?? new List<GroupRecord>(); }
        }

        public List<TemplateRecord> Templates
        {
            get { return Read<List<TemplateRecord>>("templates.json") ?? new List<TemplateRecord>(); }
        }

        public List<RemoteSystemRecord> RemoteSystems
        {
            get { return Read<List<RemoteSystemRecord>>("remote-systems.json") ?? new List<RemoteSystemRecord>(); }
        }

        public ServerSettings Settings
        {
            get { return Read<ServerSettings>("server.json") ?? new ServerSettings(); }
        }

        #endregion

        #region reviews

        public ReviewRecord FindReview(int reviewId)
        {
            return Read<ReviewRecord>(ReviewFileName(reviewId));
        }

        public ReviewRecord GetReview(int reviewId)
        {
            var review = FindReview(reviewId);
            if (review == null)
            {
                throw new ServerException(string.Format("Review {0} does not exist.", reviewId));
            }
            return review;
        }

        public List<ReviewRecord> Reviews
        {
            get
            {
                string folder = Path.Combine(_root, "reviews");
                if (!Directory.Exists(folder))
                {
                    return new List<ReviewRecord>();
                }
                return Directory.GetFiles(folder, "*.json")
                    .Select(f => Read<ReviewRecord>(Path.Combine("reviews", Path.GetFileName(f))))
                    .Where(r => r != null)
                    .OrderBy(r => r.id)
                    .ToList();
            }
        }

        public void SaveReview(ReviewRecord review)
        {
            Write(ReviewFileName(review.id), review);
        }

        public void DeleteReview(int reviewId)
        {
            File.Delete(Path.Combine(_root, ReviewFileName(reviewId)));
        }

        private static string ReviewFileName(int reviewId)
        {
            return Path.Combine("reviews", reviewId + ".json");
        }

        /// <summary>
        /// Returns the next number of a counter kept in counters.json ("review" for reviews,
        /// "item" for everything inside them). Call it under Lock().
        /// </summary>
        public int NextId(string counter)
        {
            var counters = Read<Dictionary<string, int>>("counters.json") ?? new Dictionary<string, int>();
            int last;
            counters.TryGetValue(counter, out last);
            if (counter == "review")
            {
                // Review files copied in by hand keep their ids.
                last = Math.Max(last, Reviews.Select(r => r.id).DefaultIfEmpty(0).Max());
            }
            counters[counter] = last + 1;
            Write("counters.json", counters);
            return last + 1;
        }

        #endregion

        #region file contents

        public string ContentPath(string md5)
        {
            return Path.Combine(_root, "content", md5);
        }

        public void StoreContent(string md5, Stream content)
        {
            string path = ContentPath(md5);
            if (File.Exists(path))
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temp = path + "." + Guid.NewGuid().ToString("N");
            using (var file = File.Create(temp))
            {
                content.CopyTo(file);
            }
            File.Move(temp, path);
        }

        #endregion

        /// <summary>
        /// Holds the folder's lock file until disposed; waits up to ten seconds for another
        /// holder.
        /// </summary>
        public IDisposable Lock()
        {
            string path = Path.Combine(_root, ".lock");
            DateTime giveUp = DateTime.UtcNow.AddSeconds(10);
            while (true)
            {
                FileStream stream = null;
                try
                {
                    // Sharing keeps other threads out; the byte lock keeps other processes out
                    // where sharing is not enforced between processes.
                    stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    stream.Lock(0, 1);
                    return stream;
                }
                catch (IOException)
                {
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                    if (DateTime.UtcNow > giveUp)
                    {
                        throw new ServerException("The server is busy.");
                    }
                    Thread.Sleep(20);
                }
            }
        }

        private T Read<T>(string name) where T : class
        {
            string path = Path.Combine(_root, name);
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), _settings);
            }
            catch (JsonException e)
            {
                throw new ServerException(string.Format("The server's file {0} is damaged: {1}", name, e.Message));
            }
        }

        private void Write(string name, object value)
        {
            string path = Path.Combine(_root, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temp = path + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(value, _settings));
            if (File.Exists(path))
            {
                File.Replace(temp, path, null);
            }
            else
            {
                File.Move(temp, path);
            }
        }
    }
}
