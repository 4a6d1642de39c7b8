/*
 * Sets up the lot management call that saves an inventory check vehicle: the constructor passes
 * its request, the lot management base segment and its own method segment to RangerService;
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheckVehicle
{
	/// <summary>
	/// The service itself;
	/// </summary>
	public class SaveInventoryCheckVehicleService : RangerService
	{
		/// <summary>
		/// Method segment paired with LOT_MANAGEMENT_BASE_URL_SEGMENT in the base constructor call,
		/// so every instance of this service carries this value;
		/// </summary>
		protected const string SERVICE_URL_SEGMENT = "saveInventoryCheckVehicle";

		/// <summary>
		/// Constructor;
		/// </summary>
		/// <param name="oRequest"></param>
		public SaveInventoryCheckVehicleService( SaveInventoryCheckVehicleRequest oRequest )
			: base( LOT_MANAGEMENT_BASE_URL_SEGMENT, SERVICE_URL_SEGMENT, oRequest )
		{
			Logger.Trace( "[SaveInventoryCheckVehicleService:SaveInventoryCheckVehicleService]" );
		}
	}// end class;
} // end namespace;
