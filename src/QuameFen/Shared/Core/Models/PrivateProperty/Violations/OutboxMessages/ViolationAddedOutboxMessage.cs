/*
 * Represents an added-violation outbox message whose entire content is inherited from the
 * GetByIDRequestPayload base class.
 */
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages
{
    public class ViolationAddedOutboxMessage : GetByIDRequestPayload
    {
        public ViolationAddedOutboxMessage()
        {
        }
    }
}
