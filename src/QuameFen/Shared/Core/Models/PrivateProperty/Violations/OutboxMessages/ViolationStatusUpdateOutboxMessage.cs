/*
 * Reuses the saveStatus request payload as an outbox message. It gets the same fields, including a
 * GPS fix read when it is constructed.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;

using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages {
    public class ViolationStatusUpdateOutboxMessage : SaveStatusRequestPayload {
        public ViolationStatusUpdateOutboxMessage()
            : base() {
        }
    }
}
