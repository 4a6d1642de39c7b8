/*
 * Messenger message that reports a violation event. A new message starts with event Unknown,
 * ViolationID -1 and an empty OfflineID, so the sender sets whichever of these apply. The base
 * constructor is given null.
 */
using BririDex.Shared.Core.Messenger;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.Messenger {
    public class ViolationEventMessage : BaseMessage {
        public ViolationEventMessage()
            : base(null) {
            this.ViolationEvent = ViolationEvent.Unknown;
            this.ViolationID = -1;
            this.OfflineID = string.Empty;
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public ViolationEvent ViolationEvent { get; set; }
        public long ViolationID { get; set; }
        public string OfflineID { get; set; }
    }
}
