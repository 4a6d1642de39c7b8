using BririDex.Shared.Core.Messenger;

namespace QuameFen.Shared.Core.Messenger {
    /// <summary>
    /// What a JobEventMessage reports.
    /// </summary>
    public enum JobEvent {
        Unknown = 0,
        Selected
    }

    /// <summary>
    /// Message about a storage job. The ids stay 0 until set.
    /// </summary>
    public class JobEventMessage : BaseMessage {
        public JobEventMessage()
            : base(null) {
            this.JobEvent = JobEvent.Unknown;
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public JobEvent JobEvent { get; set; }
        public long StorageJobID { get; set; }
        public long MasterJobID { get; set; }
        public long TowJobID { get; set; }
    }
}
