using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveLocation
{
	/// <summary>
	/// The request payload;
	/// </summary>
	public class SaveLocationRequestPayload : RangerRequestPayload
	{
		/// <summary>
		/// Constructor;
		/// </summary>
		public SaveLocationRequestPayload()
			: base()
		{
			Logger.Trace( "[SaveLocationRequestPayload:SaveLocationRequestPayload]" );

			// Here JobID is a long, while SaveJobRequestPayload sends it as a string; -1 for
			// either ID means it was never set.
			SessionID	= -1;
			JobID		= -1;
			// The lot, row and slot strings start out empty so that unfilled location parts are
			// sent as empty values, not null.
			LotID		= string.Empty;
			Row			= string.Empty;
			Slot		= string.Empty;
			Barcode		= string.Empty;
			Username	= string.Empty;
			Comment		= string.Empty;
		}// end ctor;

		/// <summary>
		/// The session ID;
		/// </summary>
		public long SessionID { get; set; }

		/// <summary>
		/// The job ID value;
		/// </summary>
		public long JobID { get; set; }

		/// <summary>
		/// The lot ID value;
		/// </summary>
		public string LotID { get; set; }

		/// <summary>
		/// The lot's parking row;
		/// </summary>
		public string Row { get; set; }

		/// <summary>
		/// The lot's row slot;
		/// </summary>
		public string Slot { get; set; }

		/// <summary>
		/// Barcode scanned;
		/// </summary>
		public string Barcode { get; set; }

		/// <summary>
		/// Username for scanned Location;
		/// </summary>
		public string Username { get; set; }

		/// <summary>
		/// Comment;
		/// </summary>
		public string Comment { get; set; }
	}// end class;
}// end namespace;
