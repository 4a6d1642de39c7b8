/*
 * Turns one storage job record from the lot inventory service into a display model and builds
 * short text lines for a UI. The two-argument constructor copies every field from the data object.
 * It also resolves the lot's display name by matching the job's LotID against an optional Lots
 * collection. The GetFormatted methods read only the current property values, so anything set
 * after construction shows up in their output. GetFormattedLot treats an empty LotName as "no
 * lot": an unresolved name prints "None" even when LotID, LotRow and LotSlot hold values.
 */
using System;
using System.Linq;
using System.Text;

using QuameFen.Shared.Core.WebServices.LotManager.ListInventory;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.Types
{
    public class StorageJobSummary
    {

        /// <summary>
        /// Leaves every property at its type default: null strings, zero numbers and false flags.
        /// GetFormattedDescription then returns "Unknown Vehicle", GetFormattedDetail returns an
        /// empty string and GetFormattedLot returns "Lot: None".
        /// </summary>
        public StorageJobSummary() { }

        /// <summary>
        /// The data object is dereferenced at once, so it must not be null. oLots may be null, in
        /// which case LotName simply stays empty.
        /// </summary>
        public StorageJobSummary(StorageJobDataObject oStorageJobDataObject, Lots oLots)
        {

            Barcode = oStorageJobDataObject.Barcode;
            BillTo = oStorageJobDataObject.BillTo;
            BillToCode = oStorageJobDataObject.BillToCode;
            CreatedTime = oStorageJobDataObject.CreatedTime;
            DetailedAssessmentCompleteFlag = oStorageJobDataObject.DetailedAssessmentCompleteFlag;
            DocumentsAvailableFlag = oStorageJobDataObject.DocumentsAvailableFlag;
            DrivableType = oStorageJobDataObject.DrivableType;
            JobID = oStorageJobDataObject.JobID;
            // LotName is preset to empty so it is never null, whether oLots is null or no lot
            // matches.
            LotName = String.Empty;
            if (oLots != null)
            {
                // Only the matched lot's Description is kept. The LotID stored on this summary
                // comes from the job record, not from the match.
                Lot oMatch = oLots.Match(oStorageJobDataObject.LotID);
                if (oMatch != null)
                {
                    Logger.Trace("[SearchResult:SearchResult] oMatch=" + oMatch.ToString());
                    LotName = oMatch.Description;
                }
            }
            LotID = oStorageJobDataObject.LotID;
            LotRow = oStorageJobDataObject.LotRow;
            LotSlot = oStorageJobDataObject.LotSlot;
            MasterJobID = oStorageJobDataObject.MasterJobID;
            OverallDamageLevel = oStorageJobDataObject.OverallDamageLevel;
            ProcessingPlan = oStorageJobDataObject.ProcessingPlan;
            ReqdBy = oStorageJobDataObject.ReqdBy;
            ReqdByCode = oStorageJobDataObject.ReqdByCode;
            Status = oStorageJobDataObject.Status;
            StorageElapsedDays = oStorageJobDataObject.StorageElapsedDays;
            StoragePendingFlag = oStorageJobDataObject.StoragePendingFlag;
            StorageStartedTime = oStorageJobDataObject.StorageStartedTime;
            TowJobID = oStorageJobDataObject.TowJobID;
            VehicleColor = oStorageJobDataObject.VehicleColor;
            VehicleDescription = oStorageJobDataObject.VehicleDescription;
            VehicleLicense = oStorageJobDataObject.VehicleLicense;
            // Trimmed so that padding does not end up inside the parentheses written by
            // GetFormattedDetail. For example, "NY  " is shown as "(NY)".
            VehicleLicenseState = oStorageJobDataObject.VehicleLicenseState.Trim();
            VehicleMake = oStorageJobDataObject.VehicleMake;
            VehicleModel = oStorageJobDataObject.VehicleModel;
            VehicleVIN = oStorageJobDataObject.VehicleVIN;
            VehicleYear = oStorageJobDataObject.VehicleYear;
        }

        public long JobID { get; set; }
        public long MasterJobID { get; set; }
        public long TowJobID { get; set; }
        public string ReqdByCode { get; set; }
        public string ReqdBy { get; set; }
        public string BillToCode { get; set; }
        public string BillTo { get; set; }
        public string Status { get; set; }
        public string CreatedTime { get; set; }
        public string LotName { get; set; }
        public int LotID { get; set; }
        public string LotRow { get; set; }
        public string LotSlot { get; set; }
        public string VehicleDescription { get; set; }
        public int VehicleYear { set; get; }
        /// <summary>
        /// Gives an empty string for any year of 0 or below and the plain number otherwise. For
        /// example, 0 becomes "" and 2015 becomes "2015".
        /// </summary>
        public string VehicleYearFormatted
        {
            get
            {
                string vehicleYear = String.Empty;
                if (VehicleYear > 0)
                {
                    vehicleYear = VehicleYear.ToString();
                }
                return vehicleYear;
            }
        }
        public string VehicleColor { get; set; }
        public string VehicleMake { get; set; }
        public string VehicleModel { get; set; }
        public string VehicleVIN { get; set; }
        public string VehicleLicense { get; set; }
        public string VehicleLicenseState { get; set; }
        public bool DetailedAssessmentCompleteFlag { get; set; }
        public string DrivableType { get; set; }
        public long OverallDamageLevel { get; set; }
        public string ProcessingPlan { get; set; }
        public decimal StorageElapsedDays { get; set; }
        public string StorageStartedTime { get; set; }
        public string StoragePendingFlag { get; set; }
        public string Barcode { get; set; }
        public bool DocumentsAvailableFlag { get; set; }

        /// <summary>
        /// Falls back to "Unknown Vehicle" only when VehicleDescription is null or has length 0. A
        /// description made only of spaces is returned unchanged.
        /// </summary>
        public string GetFormattedDescription()
        {
            StringBuilder sbFormattedDescription = new StringBuilder();

            if (this.VehicleDescription != null && this.VehicleDescription.Length > 0)
            {
                sbFormattedDescription.Append(this.VehicleDescription);
            }
            else
            {
                sbFormattedDescription.Append("Unknown Vehicle");
            }
            return sbFormattedDescription.ToString();
        }

        /// <summary>
        /// Joins up to two parts with ", " and returns an empty string when both license and VIN
        /// are missing. For example, license "ABC123", state "NY" and VIN "V1" give "License:
        /// ABC123 (NY), VIN: V1". With no license the result is just "VIN: V1".
        /// </summary>
        public string GetFormattedDetail()
        {
            StringBuilder sbFormattedDetail = new StringBuilder();

            if (this.VehicleLicense != null && this.VehicleLicense.Length > 0)
            {
                sbFormattedDetail.Append(sbFormattedDetail.Length > 0 ? ", " : String.Empty);
                sbFormattedDetail.Append("License: ").Append(this.VehicleLicense);
                if (this.VehicleLicenseState != null)
                {
                    sbFormattedDetail.Append(" (").Append(this.VehicleLicenseState).Append(")");
                }
            }
            // The separator is added only when the license part already wrote something, so a
            // VIN-only result has no leading comma.
            if (this.VehicleVIN != null && this.VehicleVIN.Length > 0)
            {
                sbFormattedDetail.Append(sbFormattedDetail.Length > 0 ? ", " : String.Empty);
                sbFormattedDetail.Append("VIN: ").Append(this.VehicleVIN);
            }
            return sbFormattedDetail.ToString();
        }

        /// <summary>
        /// The output always begins with "Lot: ". For example, LotName "North", LotID 7, LotRow "B"
        /// and an empty LotSlot give "Lot: North (7), Row: B". Row and slot are skipped entirely
        /// when LotName is empty.
        /// </summary>
        public string GetFormattedLot()
        {
            StringBuilder sbFormattedLot = new StringBuilder("Lot: ");

            if (this.LotName != null && this.LotName.Length > 0)
            {
                sbFormattedLot.Append(this.LotName).Append(" (").Append(this.LotID).Append(")");
                if (this.LotRow != null && this.LotRow.Length > 0)
                {
                    sbFormattedLot.Append(", Row: ").Append(this.LotRow);
                }
                if (this.LotSlot != null && this.LotSlot.Length > 0)
                {
                    sbFormattedLot.Append(", Slot: ").Append(this.LotSlot);
                }
            }
            else
            {
                sbFormattedLot.Append("None");
            }
            return sbFormattedLot.ToString();
        }

        /// <summary>
        /// Delegates to the shared StringUtilities.GetProperties helper, passing this instance.
        /// </summary>
        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }

    }
}
