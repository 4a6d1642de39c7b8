/*
 * Holds one lot entry from the configuration reply, an integer ID and a description, defaulting to
 * zero and an empty string.
 */
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetConfiguration
{
    public class LotDataObject : BaseJsonObject
    {
        public LotDataObject()
        {
            ID = 0;
            Description = string.Empty;
        }
        public int ID { get; set; }
        public string Description { get; set; }
    }
}
