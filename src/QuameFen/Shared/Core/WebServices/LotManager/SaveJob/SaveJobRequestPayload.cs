using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveJob
{
	/// <summary>
	/// The request payload;
	/// </summary>
	public class SaveJobRequestPayload : RangerRequestPayload
	{
		/// <summary>
		/// Constructor;
		/// </summary>
		public SaveJobRequestPayload()
			: base()
		{
			Logger.Trace( "[SaveJobRequestPayload:SaveJobRequestPayload]" );

			// A session ID of -1 marks one that was never set, so a caller that forgets to fill it
			// sends -1 and not a real-looking zero.
			SessionID 				= -1;
			// Every string field starts out empty rather than null, so an unset field goes out as
			// an empty value and no caller needs a null check.
			JobID					= string.Empty;
			LotID					= string.Empty;
			Barcode					= string.Empty;
			Notes					= string.Empty;
			Year					= string.Empty;
			Color					= string.Empty;
			Make					= string.Empty;
			Model					= string.Empty;
			VIN						= string.Empty;
			LicensePlate			= string.Empty;
			LicensePlateState		= string.Empty;
			// Admission stays off unless a caller sets it; the three admit-start fields are
			// carried as plain strings and are not checked here.
			AdmitToLotFlag			= false;
			AdmitStartTimeType		= string.Empty;
			AdmitStartDate			= string.Empty;
			AdmitStartTime			= string.Empty;
		}// end ctor;

		/// <summary>
		/// The session ID;
		/// </summary>
		public long SessionID { get; set; }

		/// <summary>
		/// The job ID value;
		/// </summary>
		public string JobID { get; set; }

		/// <summary>
		/// The lot ID value;
		/// </summary>
		public string LotID { get; set; }

		/// <summary>
		/// The barcode;
		/// </summary>
		public string Barcode { get; set; }

		/// <summary>
		/// Notes;
		/// </summary>
		public string Notes { get; set; }

		/// <summary>
		/// VEHICLE IDENTIFICATION - YEAR;
		/// </summary>
		public string Year { get; set; }

		/// <summary>
		/// VEHICLE IDENTIFICATION - COLOR;
		/// </summary>
		public string Color { get; set; }

		/// <summary>
		/// VEHICLE IDENTIFICATION - MAKE;
		/// </summary>
		public string Make { get; set; }

		/// <summary>
		/// VEHICLE IDENTIFICATION - MODEL;
		/// </summary>
		public string Model { get; set; }

		/// <summary>
		/// VEHICLE IDENTIFICATION - VIN#;
		/// </summary>
		public string VIN { get; set; }

		/// <summary>
		/// VEHICLE IDENTIFICATION - LICENSE PLATE #;
		/// </summary>
		public string LicensePlate { get; set; }

		/// <summary>
		/// VEHICLE IDENTIFICATION - STATE;
		/// </summary>
		public string LicensePlateState { get; set; }

		/// <summary>
		/// ADMIT TO LOT - FLAG;
		/// </summary>
		public bool AdmitToLotFlag { get; set; }

		/// <summary>
		/// ADMIT TO LOT - TIME TYPE;
		/// </summary>
		public string AdmitStartTimeType { get; set; }

		/// <summary>
		/// ADMIT TO LOT - DATE;
		/// </summary>
		public string AdmitStartDate { get; set; }

		/// <summary>
		/// ADMIT TO LOT - TIME;
		/// </summary>
		public string AdmitStartTime { get; set; }
	}// end class;
}// end namespace;
