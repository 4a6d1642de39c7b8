namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages
{
    // class ViolationOutboxContext
    public class ViolationOutboxContext
    {
        // ctor()
        public ViolationOutboxContext()
        {
        }

        // ViolationID
        public long ViolationID { get; set; }

    } // ViolationOutboxContext


} // namespace
