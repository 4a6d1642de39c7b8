namespace QuameFen.Shared.Core.Messenger {
    /// <summary>
    /// What a ViolationEventMessage reports.
    /// </summary>
    public enum ViolationEvent {
        Unknown = 0,
        Selected
    }
}
