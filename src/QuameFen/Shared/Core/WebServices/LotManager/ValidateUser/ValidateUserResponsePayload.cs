using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Environment;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ValidateUser
{
	/// <summary>
	/// The returned response;
	/// </summary>
	public class ValidateUserResponsePayload : RangerResponsePayload
	{
		/// <summary>
		/// Constructor;
		/// </summary>
		public ValidateUserResponsePayload()
			: base()
		{
			// Nothing is set here, so every field stays null until it is read from the response;
			// SessionID comes back as a string even though the request payloads send it as a long.
			Logger.Trace( "[ValidateUserResponsePayload:ValidateUserResponsePayload]" );
		}

		/// <summary>
		/// The username;
		/// </summary>
		public string Username { get; set; }

		/// <summary>
		/// The session ID;
		/// </summary>
		public string SessionID { get; set; }

		/// <summary>
		/// UUID of the device;
		/// </summary>
		public string Uuid { get; set; }

		/// <summary>
		/// The tow company ID;
		/// </summary>
		public string TcID { get; set; }

		/// <summary>
		/// The tow company name;
		/// </summary>
		public string TcName { get; set; }
	}// end class;
}// end namespace;
