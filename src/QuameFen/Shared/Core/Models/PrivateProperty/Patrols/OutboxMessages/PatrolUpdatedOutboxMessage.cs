using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages
{
    // class PatrolUpdatedOutboxMessage
    public class PatrolUpdatedOutboxMessage : GetByIDRequestPayload
    {
        // ctor()
        public PatrolUpdatedOutboxMessage()
        {
        }

    } // PatrolUpdatedOutboxMessage


} // namespace
