using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveLocation
{
	/// <summary>
	/// The request body;
	/// </summary>
	public class SaveLocationRequest : RangerRequest<SaveLocationRequestPayload>
	{
		/// <summary>
		/// Constructor;
		/// </summary>
		public SaveLocationRequest()
		{
			Logger.Trace( "[SaveLocationRequest:SaveLocationRequest]" );
		}

		/// <summary>
		/// The object name expected in the web service;
		/// </summary>
		public SaveLocationRequestPayload saveLocationRequest
		{ 
			get
			{
				// The property name saveLocationRequest is the object name the server reads, so it
				// must stay as it is.
				return Payload;
			}
		}// end prop;
	}// end class;
}// end namespace;
