/*
 * Reuses the getViolationByID request payload as an outbox message. It carries the violation ID
 * and adds no fields of its own.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;

using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages {
    public class ViolationUpdatedOutboxMessage : GetViolationByIDRequestPayload {
        public ViolationUpdatedOutboxMessage()
            : base() {
        }
    }
}
