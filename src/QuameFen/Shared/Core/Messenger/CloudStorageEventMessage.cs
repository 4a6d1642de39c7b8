using BririDex.Shared.Core.Messenger;

namespace QuameFen.Shared.Core.Messenger {
    /// <summary>
    /// What a CloudStorageEventMessage reports.
    /// </summary>
    public enum CloudStorageEvent {
        Unknown = 0,
        FileCreated,
        FileUploaded,
        UploadComplete
    }

    /// <summary>
    /// Message about a file for cloud storage; an UploadComplete message carries its Summary.
    /// </summary>
    public class CloudStorageEventMessage : BaseMessage {
        public CloudStorageEventMessage()
            : base(null) {
            this.CloudStorageEvent = CloudStorageEvent.Unknown;
            this.Summary = null;
        }

        // --------------------------------------------------------------------
        // PROPERTIES
        // --------------------------------------------------------------------
        public CloudStorageEvent CloudStorageEvent { get; set; }
        public UploadSummary Summary { get; set; }

        /// <summary>
        /// The outcome of one upload round.
        /// </summary>
        public class UploadSummary {
        }
    }
}
