namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages
{
    // class PatrolOutboxContext
    public class PatrolOutboxContext
    {
        // ctor()
        public PatrolOutboxContext()
        {
        }

        // PatrolJobID
        public long PatrolJobID { get; set; }

    } // PatrolOutboxContext


} // namespace
