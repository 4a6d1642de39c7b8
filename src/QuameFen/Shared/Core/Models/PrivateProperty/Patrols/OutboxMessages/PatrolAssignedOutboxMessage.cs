using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages
{
    // class PatrolAssignedOutboxMessage
    public class PatrolAssignedOutboxMessage : GetByIDRequestPayload
    {
        // ctor()
        public PatrolAssignedOutboxMessage()
        {
        }

    } // PatrolAssignedOutboxMessage


} // namespace
