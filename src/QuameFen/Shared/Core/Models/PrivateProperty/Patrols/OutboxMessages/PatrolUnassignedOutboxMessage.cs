using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages
{
    // class PatrolUnassignedOutboxMessage
    public class PatrolUnassignedOutboxMessage : SaveStatusRequestPayload
    {
        // ctor()
        public PatrolUnassignedOutboxMessage()
        {
        }

    } // PatrolUnassignedOutboxMessage


} // namespace
