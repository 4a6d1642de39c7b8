/*
 * Base for these web services that supplies lenient Json.NET settings for reading responses: null
 * JSON values are skipped, and JSON members with no matching property are ignored rather than
 * raising errors.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.Common
{
	using Newtonsoft.Json;
	using System.Threading.Tasks;


	public class RangerService : BaseService
    {
		protected const string LOT_MANAGEMENT_BASE_URL_SEGMENT = "http://test.lottracker.example/trackerws/lotmasterservice.asmx/";
		protected const string WEB_SERVICE_HOST = "http://test.lottracker.example/";

        /// <summary>
        /// The parameterless form satisfies the new() constraint in ServiceInvoker, which assigns
        /// Request afterwards.
        /// </summary>
        public RangerService() : base(string.Empty, string.Empty, null)
        {
            Logger.Trace("[RangerService:RangerService:1]");
        }

        public RangerService(string sServiceUrlSegment, string sMethodUrlSegment, BririDex.Shared.Core.WebServices.BaseRequest oRequest)
            :  base(sServiceUrlSegment, sMethodUrlSegment, oRequest)
        {
            Logger.Trace("[RangerService:RangerService:2]");
        }

        protected async override Task<JsonSerializerSettings> SetResponseJsonDeserializationSettings()
        {
            Logger.Trace("[RangerService:SetResponseJsonDeserializationSettings] IGNORE NULL VALUES");
            Logger.Trace("[RangerService:SetResponseJsonDeserializationSettings] ----> Fix me at some point in the future");
            // Skipping nulls keeps the defaults that constructors set, e.g. an ErrorInfo Number of
            // -9999 survives a null in the JSON.
            return new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,

                MissingMemberHandling = MissingMemberHandling.Ignore
            };
        }
    }
}
