/*
 * Base for typed responses whose payload arrives in a property named d and is exposed read-only as
 * Payload; each payload carries a type name and the ErrorInfo that ServiceInvoker checks for
 * success.
 */
namespace QuameFen.Shared.Core.WebServices.Common
{
    using Newtonsoft.Json.Converters;
    using BririDex.Shared.Core.Diagnostics;

	public abstract class RangerResponse<T> : BririDex.Shared.Core.WebServices.BaseResponse
		where T : RangerResponsePayload
	{
        public RangerResponse()
        {
            Logger.Trace("[RangerResponse:RangerResponse]");
        }

        public T d { get; set; }

		public T Payload { get { return d; } }
	}


	public class RangerResponsePayload : BririDex.Shared.Core.WebServices.BaseJsonObject
	{
		public RangerResponsePayload()
		{
			Logger.Trace("[RangerResponsePayload:RangerResponsePayload]");
		}

		public string __Type { get; set; }

		public ErrorInfo ErrorInfo { get; set; }
	}
}
