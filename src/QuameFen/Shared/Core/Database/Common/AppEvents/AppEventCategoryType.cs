namespace QuameFen.Shared.Core.Database.Common.AppEvents
{
    /// <summary>
    /// What an app event is about; stored in AppEvent.Category.
    /// </summary>
    public enum AppEventCategoryType
    {
        General = 0,
        Session,
        Location,
        Communication
    }
}
