/*
 * Whether materials go to a newly created review or an existing one; CreateNew is 0, the default.
 */
namespace RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview
{
    public enum CreateReviewMode
    {
        CreateNew = 0,
        UseExisting
    }
}
