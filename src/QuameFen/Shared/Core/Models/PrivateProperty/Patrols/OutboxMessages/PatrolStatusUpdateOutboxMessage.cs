using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages
{
    // class PatrolStatusUpdateOutboxMessage
    public class PatrolStatusUpdateOutboxMessage : SaveStatusRequestPayload
    {
        // ctor()
        public PatrolStatusUpdateOutboxMessage()
        {
        }

    } // PatrolStatusUpdateOutboxMessage


} // namespace
