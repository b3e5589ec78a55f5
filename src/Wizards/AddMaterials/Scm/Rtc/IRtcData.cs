namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc
{
    using System.Collections.Generic;

    using RalneRex.Collaborator.Api.SCM.RTC;

    /// <summary>
    /// Data needed by the RTC review flow and the RTC integration layer.
    /// </summary>
    public interface IRtcData : ITeamRespositoryConnectionParameters
    {
        ITeamRepository TeamRepository { get; set; }

        RtcWorkItem Workitem { get; set; }

        List<RtcChangeSet> Changesets { get; set; }

        /// <summary>
        /// Has no setter, so code using this interface can read this list but cannot replace it,
        /// unlike Changesets.
        /// </summary>
        List<string> ChangeSetIds { get; }
    }
}
