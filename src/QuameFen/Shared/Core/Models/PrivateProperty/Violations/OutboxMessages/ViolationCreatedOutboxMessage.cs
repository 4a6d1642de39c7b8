namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages
{
    #region Using Directives

    using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save;

    #endregion

    /// <summary>
    /// Same shape as the save payload, so a violation created offline can be sent as the request
    /// body unchanged; clientToken carries its offline ID until the server assigns one.
    /// </summary>
    public class ViolationCreatedOutboxMessage : SaveRequestPayload
    {
    }
}
