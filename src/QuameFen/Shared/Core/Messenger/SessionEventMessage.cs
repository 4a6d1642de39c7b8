using BririDex.Shared.Core.Messenger;

namespace QuameFen.Shared.Core.Messenger {
    /// <summary>
    /// What a SessionEventMessage reports.
    /// </summary>
    public enum SessionEvent {
        Unknown = 0,
        Login,
        Logout
    }

    /// <summary>
    /// Published by SessionModel after a login and after a logout; the background models start
    /// and stop on it.
    /// </summary>
    public class SessionEventMessage : BaseMessage {
        public SessionEventMessage()
            : base(null) {
            this.SessionEvent = SessionEvent.Unknown;
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public SessionEvent SessionEvent { get; set; }
    }
}
