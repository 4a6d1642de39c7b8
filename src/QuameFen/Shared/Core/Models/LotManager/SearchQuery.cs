/*
 * Carries the flags and the vehicle or job text fields that choose which lot-manager jobs a search
 * returns; ToString lists its properties through StringUtilities.
 */
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.LotManager
{
	public class SearchQuery 
	{
		/// <summary>
		/// Every flag starts false and every text field starts empty, so callers set only the
		/// criteria they need, as DischargeModel does with ShowActive and ShowDischargeableOnly.
		/// </summary>
		public SearchQuery ()
		{
			ShowPending = false;
			ShowActive = false;
			ShowDischargeableOnly=false;
			VehicleBarcode = string.Empty;
			VehicleDescription = string.Empty;
			VehicleLicense = string.Empty;
			VehicleVINLast4 = string.Empty;
			VehicleVIN = string.Empty;
			JobID = string.Empty;
		}
				
		public bool ShowPending { get; set; }
		public bool ShowActive { get; set; }
		public bool ShowDischargeableOnly{ get; set;}


		public string VehicleBarcode { get; set; }
		public string VehicleDescription { get; set; }
		public string VehicleLicense { get; set; }
		public string VehicleVINLast4 { get; set; }
		public string VehicleVIN { get; set; }

		public string JobID { get; set; }

		public override string ToString ()
		{
			return StringUtilities.GetProperties (this);
		}
	}
}
