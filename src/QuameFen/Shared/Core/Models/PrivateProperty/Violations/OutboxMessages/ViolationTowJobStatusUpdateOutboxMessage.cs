/*
 * Reuses the tow job status request payload unchanged as an outbox message type.
 */
namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages
{
    #region Using Directives

    using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus;

    #endregion

    public class ViolationTowJobStatusUpdateOutboxMessage : HandleTowJobStatusRequestPayload
    {
    }
}
