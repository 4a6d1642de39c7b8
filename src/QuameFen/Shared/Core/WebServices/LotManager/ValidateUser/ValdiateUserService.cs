using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;

using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ValidateUser
{
	/// <summary>
	/// The service itself;
	/// </summary>
	public class ValdiateUserService : RangerService
	{
		/// <summary>
		/// The login method name differs from the folder and class names, so the server route is
		/// "login", not "validateUser".
		/// </summary>
		protected const string SERVICE_URL_SEGMENT = "login";

		/// <summary>
		/// Constructor;
		/// </summary>
		public ValdiateUserService()
		{
			// The parameterless constructor sets the URL segments directly, leaves out the request
			// and does not trace; a request has to be supplied some other way before the service
			// is used.
			ServiceUrlSegment = LOT_MANAGEMENT_BASE_URL_SEGMENT;
			MethodUrlSegment = SERVICE_URL_SEGMENT;
		}

		/// <summary>
		/// Constructor;
		/// </summary>
		/// <param name="oRequest"></param>
		public ValdiateUserService( ValidateUserRequest oRequest )
			: base( LOT_MANAGEMENT_BASE_URL_SEGMENT, SERVICE_URL_SEGMENT, oRequest )
		{
			Logger.Trace( "[ValdiateUserService:ValdiateUserService]" );
		}
	}// end class;
} // end namespace;
