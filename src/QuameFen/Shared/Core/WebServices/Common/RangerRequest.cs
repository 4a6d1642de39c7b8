/*
 * Base for typed requests whose payload anyone may set but only derived classes may read; every
 * payload type must extend the empty RangerRequestPayload.
 */
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.Common
{
	public abstract class RangerRequest<T> : BririDex.Shared.Core.WebServices.BaseRequest
		where T: RangerRequestPayload
	{
		protected T m_oPayload;

        public RangerRequest()
        {
            Logger.Trace("[RangerRequest:RangerRequest]");
        }

        public T Payload
		{
			protected get { return m_oPayload; }
			set { m_oPayload = value; }
		}
	}


	public class RangerRequestPayload : BririDex.Shared.Core.WebServices.BaseJsonObject
	{
	}
}
