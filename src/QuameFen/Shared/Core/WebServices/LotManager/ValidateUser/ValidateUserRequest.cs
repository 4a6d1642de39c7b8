using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ValidateUser
{
	/// <summary>
	/// The request body;
	/// </summary>
	public class ValidateUserRequest : RangerRequest<ValidateUserRequestPayload>
	{
		/// <summary>
		/// Constructor;
		/// </summary>
		public ValidateUserRequest()
		{
			Logger.Trace( "[ValidateUserRequest:ValidateUserRequest]" );
		}

		/// <summary>
		/// The object name expected in the web service;
		/// </summary>
		public ValidateUserRequestPayload validateUser
		{ 
			get
			{
				// The payload is exposed as validateUser because that is the object name the login
				// request is serialized under.
				return Payload;
			}
		}// end prop;
	}// end class;
}// end namespace;
