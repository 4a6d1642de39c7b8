using System;
using System.Text;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Environment;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ValidateUser
{
	/// <summary>
	/// The request payload;
	/// </summary>
	public class ValidateUserRequestPayload : RangerRequestPayload
	{
		/// <summary>
		/// Constructor;
		/// </summary>
		public ValidateUserRequestPayload()
			: base()
		{
			Logger.Trace( "[ValidateUserRequestPayload:ValidateUserRequestPayload]" );

			Username			= string.Empty;
			Password			= string.Empty;
			Uuid				= string.Empty;
			// The version string is built once, when the payload is constructed, so it records
			// device and app details at that moment.
			AppVersion			= GenerateVersionString();
			// A GPS object is created at construction, so Gps is never null unless a caller
			// replaces it.
			Gps					= new GPSDataObject( true );
		} // end ctor;

		/// <summary>
		/// The assigned username;
		/// </summary>
		public string Username { get; set; }
		/// <summary>
		/// The assigned password;
		/// </summary>
		public string Password { get; set; }
		/// <summary>
		/// The UUID of the device;
		/// </summary>
		public string Uuid { get; set; }
		/// <summary>
		/// The app version of this build;
		/// </summary>
		public string AppVersion { get; set; }
		/// <summary>
		/// The GPS data;
		/// </summary>
		public GPSDataObject Gps { get; set; }

		//================================================================================
		// Utility functions;
		//================================================================================

		/// <summary>
		/// Various application information;
		/// </summary>
		/// <returns></returns>
		protected string GenerateVersionString()
		{
			// example
			// 2.4^Ranger Assisted Testing^Windows CE^7^HTC^M800

			// get the version for the app itself and the device info;
			StringBuilder sbVersion = new StringBuilder( string.Empty );
			// ApplicationInfo and SystemInfo are created with null arguments; a constructor always
			// returns an object, so the null check below never fails.
			Logger.Trace( "[ValidateUserRequestPayload:GenerateVersionString]" );
			ApplicationInfo oAppInfo = new ApplicationInfo( null );
			SystemInfo oSystemInfo = new SystemInfo( null );

			if ( oAppInfo != null && oSystemInfo != null )
			{
				// There are six fields in a fixed order, joined by "^", for example
				// "2.4^AppName^OS^7^Make^Model". The server splits on this character, so no field
				// should contain "^", and the order must not change.
				sbVersion
					.Append( oAppInfo.AppVersion ).Append( "^" )
					.Append( oAppInfo.AppName ).Append( "^" )
					.Append( oSystemInfo.Name ).Append( "^" )
					.Append( oSystemInfo.Version ).Append( "^" )
					.Append( oSystemInfo.HardwareMake ).Append( "^" )
					.Append( oSystemInfo.HardwareModel );
			} // end if;

			Logger.Trace( "[ValidateUserRequestPayload:GenerateVersionString] " +
				"sbVersion=" + sbVersion
			);

			// When the check above is skipped, this returns an empty string.
			return sbVersion.ToString();
		} // end func;
	}// end class;
}// end namespace;
