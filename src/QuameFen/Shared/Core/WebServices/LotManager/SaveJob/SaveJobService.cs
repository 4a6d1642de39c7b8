using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveJob
{
	/// <summary>
	/// The service itself;
	/// </summary>
	public class SaveJobService : RangerService
	{
		/// <summary>
		/// This segment selects the save-job method under the lot management base segment.
		/// </summary>
		protected const string SERVICE_URL_SEGMENT = "saveJob";

		/// <summary>
		/// Constructor;
		/// </summary>
		/// <param name="oRequest"></param>
		public SaveJobService( SaveJobRequest oRequest )
			: base( LOT_MANAGEMENT_BASE_URL_SEGMENT, SERVICE_URL_SEGMENT, oRequest )
		{
			Logger.Trace( "[SaveJobService:SaveJobService]" );
		}
	}// end class;
} // end namespace;
