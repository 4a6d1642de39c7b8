/*
 * Declares an outbox message type for saving a violation document reference. It adds nothing to
 * the request payload it inherits.
 */
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages
{
    public class ViolationSaveDocumentReferenceOutboxMessage : SaveDocumentReferenceRequestPayload
    {
        #region Constructors

        public ViolationSaveDocumentReferenceOutboxMessage() : base()
        {
        }

        #endregion Constructors
    }
}
