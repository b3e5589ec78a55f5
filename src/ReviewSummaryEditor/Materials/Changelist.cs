/*
 * Holds one changelist block of the materials view: the SCM materials id, a header, the flattened
 * item rows and the shared participant collection.
 */
using System;
using System.Collections.ObjectModel;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.User;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Materials
{
    public class Changelist
    {
        public String ScmMaterialsId { get; set; }
        public ObservableCollection<ChangelistItem> Items { get; set; }
        public ChangelistHeader Header { get; set; }
        public ObservableCollection<Contributor> Participants { get; set; }
    }
}
