/*
 * Reuses the violation update request payload unchanged as an outbox message type.
 */
namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages
{
    #region Using Directives

    using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update;

    #endregion

    public class ViolationDetailUpdateOutboxMessage : UpdateRequestPayload
    {
    }
}
