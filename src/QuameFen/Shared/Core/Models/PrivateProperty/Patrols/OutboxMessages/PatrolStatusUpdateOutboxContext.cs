/*
 * Adds a Status string to the patrol outbox context. The empty constructor leaves Status null
 * until it is assigned.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages {
    public class PatrolStatusUpdateOutboxContext : PatrolOutboxContext {
        public PatrolStatusUpdateOutboxContext() {
        }

        public string Status { get; set; }
    }
}
