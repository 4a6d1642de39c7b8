namespace QuameFen.Shared.Core.Database.Common.AppEvents
{
    /// <summary>
    /// Stored in AppEvent.Priority; QueryByPriority keeps events at or above the given value, so
    /// Verbose, the lowest, keeps them all.
    /// </summary>
    public enum AppEventPriorityType
    {
        Verbose = 0,
        Informative = 1
    }
}
