using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveLocation
{
	/// <summary>
	/// The service itself;
	/// </summary>
	public class SaveLocationService : RangerService
	{
		/// <summary>
		/// This segment must match the server's save-location method name.
		/// </summary>
		protected const string SERVICE_URL_SEGMENT = "saveLocation";

		/// <summary>
		/// Constructor;
		/// </summary>
		/// <param name="oRequest"></param>
		public SaveLocationService( SaveLocationRequest oRequest )
			: base( LOT_MANAGEMENT_BASE_URL_SEGMENT, SERVICE_URL_SEGMENT, oRequest )
		{
			Logger.Trace( "[SaveLocationService:SaveLocationService]" );
		}
	}// end class;
} // end namespace;
