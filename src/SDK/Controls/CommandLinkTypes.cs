namespace RalneRex.Collaborator.SDK.Controls
{
    /// <summary>
    /// IDs of the select-mode command links, in the order the other select-mode steps number them.
    /// </summary>
    public enum CommandLinkTypes
    {
        AddChanges = 0,
        AddChangelists = 1,
        AddLocalFiles = 2
    }
}
