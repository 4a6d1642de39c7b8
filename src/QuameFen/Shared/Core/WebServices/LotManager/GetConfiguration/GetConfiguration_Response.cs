/*
 * Describes the get-configuration reply: a wrapper typed to its payload, and a payload holding
 * session, company, communication mode, signature terms, one nested cloud storage object and a
 * list of lots. The payload constructor sets nothing, so its strings, nested object and list stay
 * null until filled in.
 */
using System.Collections.Generic;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetConfiguration
{
    public class GetConfigurationResponse : RangerResponse<GetConfigurationResponsePayload>
    {
        public GetConfigurationResponse()
        {
            Logger.Trace("[GetConfigurationResponse:GetConfigurationResponse]");
        }
    }
    public class GetConfigurationResponsePayload : RangerResponsePayload
    {
        public GetConfigurationResponsePayload()
        {
            Logger.Trace("[GetConfigurationResponsePayload:GetConfigurationResponsePayload]");
        }
        
        /// <summary>
        /// Uses long, matching the SessionID type in the request payload.
        /// </summary>
        public long SessionID { get; set; }
        public int CompanyID { get; set; }
        /// <summary>
        /// Unlike the CloudStorageConfig strings, this and SignatureTerms get no default and can be
        /// null.
        /// </summary>
        public string CommMode { get; set; }
        public string SignatureTerms { get; set; }
        // This is a next level "object" within our configuration response
        public CloudStorageConfig CloudStorageConfig { get; set; }
        // This is a LIST of next level "objects" within our configuration response
        public List<LotDataObject> Lots { get; set; }
    }
    public class CloudStorageConfig : BaseJsonObject
    {
        /// <summary>
        /// Sets each string to empty, so none is null right after construction.
        /// </summary>
        public CloudStorageConfig()
        { 
            Type = string.Empty;
            Key = string.Empty;
            Secret = string.Empty;
        }
        public string Type { get; set; }
        public string Key { get; set; }
        public string Secret { get; set; }
    }
}
