namespace QuameFen.Shared.Core.Models.Session.Credentials
{
    /// <summary>
    /// The app a login comes from; PrivateProperty logs in with type "PP", any other with "LM".
    /// </summary>
    public enum SessionClientType
    {
        Unknown = 0,
        PrivateProperty
    }
}
