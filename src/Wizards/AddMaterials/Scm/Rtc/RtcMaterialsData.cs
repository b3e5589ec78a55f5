/*
 * Holds the RTC connection settings (repository URI, credentials, connected repository) together
 * with the work item and changesets picked in the wizard, under both the IRtcData and
 * ITeamRespositoryConnectionParameters interfaces. The constructor makes Changesets an empty list
 * so callers can add to it at once.
 */
using System.Collections.Generic;
using RalneRex.Collaborator.Api.SCM.RTC;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc
{
    public class RtcMaterialsData : IRtcData, ITeamRespositoryConnectionParameters
    {
        public RtcMaterialsData()
        {
            Changesets = new List<RtcChangeSet>();
        }

        public string TeamRepositoryURI { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public ITeamRepository TeamRepository { get; set; }

        public RtcWorkItem Workitem { get; set; }

        public List<RtcChangeSet> Changesets { get; set; }

        /// <summary>
        /// Builds a new list on every read, with ids in the same order as Changesets; adding to the
        /// returned list does not change the stored changesets.
        /// </summary>
        public List<string> ChangeSetIds
        {
            get 
            {
                List<string> ids = new List<string>();
                foreach (RtcChangeSet changeset in Changesets)
                {
                    ids.Add(changeset.Id);
                }
                return ids;
            }
        }
    }
}
