using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveJob
{
	/// <summary>
	/// The request body;
	/// </summary>
	public class SaveJobRequest : RangerRequest<SaveJobRequestPayload>
	{
		/// <summary>
		/// Constructor;
		/// </summary>
		public SaveJobRequest()
		{
			Logger.Trace( "[SaveJobRequest:SaveJobRequest]" );
		}

		/// <summary>
		/// The object name expected in the web service;
		/// </summary>
		public SaveJobRequestPayload saveJobRequest
		{ 
			get
			{
				// This getter exists so the payload is serialized under the name the server
				// expects, which ties the property name to the wire format; renaming it changes
				// the request body.
				return Payload;
			}
		}// end prop;
	}// end class;
}// end namespace;
