namespace QuameFen.Shared.Core.Components.Camera
{
    /// <summary>
    /// Where a violation document is stored, sent as the document reference's location code.
    /// External (cloud storage) is 1, the code the save-document-reference payload starts with.
    /// </summary>
    public enum VideoLocationType
    {
        External = 1
    }
}
