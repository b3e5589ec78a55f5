// Stand-in for the review server client library's RTC team repository client
// (RalneRex.Collaborator.Api.SCM.RTC): no network; the team repositories are read from rtc.json in
// the review server's folder, and a work item linked to a review is recorded on both sides.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using RalneRex.Collaborator.Api.Utils.ScmFiles;

namespace RalneRex.Collaborator.Api.SCM.RTC
{
    public interface ITeamRespositoryConnectionParameters
    {
        string TeamRepositoryURI { get; set; }

        string Username { get; set; }

        string Password { get; set; }
    }

    public interface ITeamRepository
    {
        bool Connect(out string errorMessage);

        void Disconnect();

        List<RtcProjectArea> GetProjectAreas();

        /// <summary>
        /// The workspaces the connected user owns.
        /// </summary>
        List<RtcWorkspace> GetWorkspaces();

        /// <summary>
        /// Links the work item and the review to each other.
        /// </summary>
        bool AddLinkToReview(RtcWorkItem workItem, int reviewId, string reviewUrl, out string errorMessage);
    }

    public class RtcChangeSet
    {
        public string Id { get; set; }
    }

    public class RtcWorkItem
    {
        [JsonProperty("id")]
        public string Identifier { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty]
        internal List<string> changeSets { get; set; } = new List<string>();

        [JsonProperty]
        internal List<string> links { get; set; } = new List<string>();

        public List<RtcChangeSet> GetChangeSets()
        {
            return changeSets.Select(id => new RtcChangeSet { Id = id }).ToList();
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Identifier, Description);
        }
    }

    public class RtcQuery
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty]
        internal List<string> workItems { get; set; } = new List<string>();

        internal RtcRepositoryRecord Repository { get; set; }

        public List<RtcWorkItem> GetWorkItems()
        {
            return workItems.Select(id => Repository.workItems.FirstOrDefault(w => w.Identifier == id))
                .Where(w => w != null).ToList();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class RtcProjectArea
    {
        [JsonProperty]
        internal string name { get; set; }

        [JsonProperty]
        internal List<RtcQuery> personalQueries { get; set; } = new List<RtcQuery>();

        [JsonProperty]
        internal List<RtcQuery> predefinedQueries { get; set; } = new List<RtcQuery>();

        [JsonProperty]
        internal List<RtcQuery> sharedQueries { get; set; } = new List<RtcQuery>();

        public List<RtcQuery> GetPersonalQueries()
        {
            return personalQueries;
        }

        public List<RtcQuery> GetPredefinedQueries()
        {
            return predefinedQueries;
        }

        public List<RtcQuery> GetIndividuallySharedQueries()
        {
            return sharedQueries;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class RtcComponent
    {
        [JsonProperty]
        internal string name { get; set; }

        /// <summary>
        /// Change set ids per workspace name, oldest first.
        /// </summary>
        [JsonProperty]
        internal List<string> changeSets { get; set; } = new List<string>();

        /// <summary>
        /// The newest change sets first, at most count of them.
        /// </summary>
        public List<RtcChangeSet> GetLastChangeSets(RtcWorkspace workspace, int count)
        {
            if (!workspace.components.Contains(this))
            {
                throw new ArgumentException(string.Format("Component {0} is not in workspace {1}.", name, workspace));
            }
            return Enumerable.Reverse(changeSets).Take(count).Select(id => new RtcChangeSet { Id = id }).ToList();
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class RtcWorkspace
    {
        [JsonProperty]
        internal string name { get; set; }

        [JsonProperty]
        internal string owner { get; set; }

        [JsonProperty]
        internal List<RtcComponent> components { get; set; } = new List<RtcComponent>();

        public List<RtcComponent> GetComponents()
        {
            return components;
        }

        public override string ToString()
        {
            return name;
        }
    }

    internal class RtcRepositoryRecord
    {
        public string uri { get; set; }
        public Dictionary<string, string> users { get; set; } = new Dictionary<string, string>();
        public List<RtcWorkItem> workItems { get; set; } = new List<RtcWorkItem>();
        public List<RtcProjectArea> projectAreas { get; set; } = new List<RtcProjectArea>();
        public List<RtcWorkspace> workspaces { get; set; } = new List<RtcWorkspace>();
    }

    public static class RtcTeamRepository
    {
        public static ITeamRepository CreateConnection(ITeamRespositoryConnectionParameters parameters)
        {
            return CreateConnection(parameters.TeamRepositoryURI, parameters.Username, parameters.Password);
        }

        public static ITeamRepository CreateConnection(string teamRepositoryUri, string userName, string password)
        {
            return new TeamRepository(teamRepositoryUri, userName, password);
        }

        /// <summary>
        /// A connection to one repository of rtc.json in the review server's folder.
        /// </summary>
        private sealed class TeamRepository : ITeamRepository
        {
            private readonly string _uri;
            private readonly string _userName;
            private readonly string _password;
            private string _file;
            private List<RtcRepositoryRecord> _repositories;
            private RtcRepositoryRecord _repository;

            public TeamRepository(string uri, string userName, string password)
            {
                _uri = ScmFileUtils.NormalizeUrl(uri);
                _userName = userName;
                _password = password;
            }

            public bool Connect(out string errorMessage)
            {
                try
                {
                    _file = Path.Combine(ServerFolder.Open(Server.Instance.SessionInfo.ServerURL).Root, "rtc.json");
                    _repositories = File.Exists(_file)
                        ? JsonConvert.DeserializeObject<List<RtcRepositoryRecord>>(File.ReadAllText(_file))
                        : new List<RtcRepositoryRecord>();
                }
                catch (Exception e) when (e is ServerException || e is IOException || e is JsonException)
                {
                    errorMessage = e.Message;
                    return false;
                }
                var repository = _repositories.FirstOrDefault(r => string.Equals(ScmFileUtils.NormalizeUrl(r.uri), _uri, StringComparison.OrdinalIgnoreCase));
                string password;
                if (repository == null)
                {
                    errorMessage = string.Format("There is no team repository at {0}.", _uri);
                    return false;
                }
                if (_userName == null || !repository.users.TryGetValue(_userName, out password) || password != (_password ?? string.Empty))
                {
                    errorMessage = string.Format("Unknown user name or wrong password for {0}.", _uri);
                    return false;
                }
                foreach (var query in repository.projectAreas.SelectMany(a => a.personalQueries.Concat(a.predefinedQueries).Concat(a.sharedQueries)))
                {
                    query.Repository = repository;
                }
                _repository = repository;
                errorMessage = string.Empty;
                return true;
            }

            public void Disconnect()
            {
                _repository = null;
            }

            public List<RtcProjectArea> GetProjectAreas()
            {
                return Connected.projectAreas;
            }

            public List<RtcWorkspace> GetWorkspaces()
            {
                return Connected.workspaces.Where(w => string.Equals(w.owner, _userName, StringComparison.OrdinalIgnoreCase)).ToList();
            }

            public bool AddLinkToReview(RtcWorkItem workItem, int reviewId, string reviewUrl, out string errorMessage)
            {
                var stored = Connected.workItems.FirstOrDefault(w => w.Identifier == workItem.Identifier);
                if (stored == null)
                {
                    errorMessage = string.Format("There is no work item {0}.", workItem.Identifier);
                    return false;
                }
                var reviewService = (ReviewService)Server.Instance.ReviewService;
                if (!reviewService.AddLink(reviewId, workItem.Url, workItem.ToString(), null))
                {
                    errorMessage = reviewService.LastError;
                    return false;
                }
                if (!stored.links.Contains(reviewUrl))
                {
                    stored.links.Add(reviewUrl);
                    File.WriteAllText(_file, JsonConvert.SerializeObject(_repositories, Formatting.Indented));
                }
                errorMessage = string.Empty;
                return true;
            }

            private RtcRepositoryRecord Connected
            {
                get
                {
                    if (_repository == null)
                    {
                        throw new InvalidOperationException(string.Format("Not connected to {0}.", _uri));
                    }
                    return _repository;
                }
            }
        }
    }
}
