/*
 * Pairs a review's display name with its numeric ID, as listed in the choose-review step.
 */
namespace RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview
{
    public class ReviewInfo
    {
        public ReviewInfo( string name, int id )
        {
            Name = name;
            Id = id;
        }

        public string Name { get; set; }

        public int Id { get; set; }
    }
}
