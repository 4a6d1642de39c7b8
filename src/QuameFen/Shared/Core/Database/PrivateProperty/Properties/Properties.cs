/*
 * Defines SQLite-mapped record types for properties, their lots and the spaces in those lots, each
 * inheriting BaseTable. Every type keeps an auto-incremented int primary key separate from an
 * indexed long ID used for lookups. Lot carries an indexed PropertyID and Space an indexed LotID,
 * matching the ID columns of the other tables by name. Apart from Lot's parking garage height
 * formatting, the types hold data only.
 */
using QuameFen.Shared.Core.Database.PrivateProperty.Common;
using System;
using System.Text;
using BririDex.Shared.Core.Database;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Properties
{
    /// <summary>
    /// Represents a property and the elements of that property.
    /// </summary>
    public class Property : BaseTable
    {
        #region Properties

        /// <summary>
        /// SQLite assigns this key on insert, so it stays local to the table; PropertyID is the
        /// indexed column for lookups, but the index does not make it unique.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int PropertyInternalID { get; set; }
        [SQLite.Indexed]
        public long PropertyID { get; set; }

        public int CompanyId { get; set; }

        public string PhysicalAddressLine1 { get; set; }
        public string PhysicalAddressLine2 { get; set; }
        public string PhysicalCity { get; set; }
        public string PhysicalState { get; set; }
        public string PhysicalZip { get; set; }
        public string PhysicalPhone { get; set; }
        /// <summary>
        /// Nullable, so a property without coordinates is stored as NULL rather than as a 0,0
        /// position.
        /// </summary>
        public double? PhysicalLatitude { get; set; }
        public double? PhysicalLongitude { get; set; }

        public string Name { get; set; }

        public int BusinessUnitID { get; set; }
        public string BusinessUnitName { get; set; }

        public int CorporationID { get; set; }
        public string CorporationName { get; set; }

        #endregion
    }

    /// <summary>
    /// Represents a lot of a property.
    /// </summary>
    public class Lot : BaseTable, ICompanyLotID
    {
        #region Properties

        /// <summary>
        /// Local auto-increment key; the indexed long IDs below are the columns lookups can use,
        /// and none of them is declared unique.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int LotInternalID { get; set; }
        [SQLite.Indexed]
        public long CompanyLotID { get; set; }
        [SQLite.Indexed]
        public long LotID { get; set; }
        [SQLite.Indexed]
        public long PropertyID { get; set; }

        public long CompanyID { get; set; }

        public int Priority { get; set; }

        public string Name { get; set; }
        public string AccountID { get; set; }
        public bool PatrolFlag { get; set; }
        public int PatrolPriority { get; set; }
        public string Zone { get; set; }
        public bool TemporaryHoldFlag { get; set; }
        /// <summary>
        /// Both dates are nullable and the code sets no rule tying them to TemporaryHoldFlag, so a
        /// hold flag may be set with no dates.
        /// </summary>
        public DateTime? TemporaryHoldStartDate { get; set; }
        public DateTime? TemporaryHoldEndDate { get; set; }
        public bool ParkingGarageFlag { get; set; }
        /// <summary>
        /// Read only by GetFormattedParkingGarageHeight, and there only when ParkingGarageFlag is
        /// true.
        /// </summary>
        public int? ParkingGarageHeightFeet { get; set; }
        public int? ParkingGarageHeightInches { get; set; }
        public bool PermitsRequiredFlag { get; set; }
        public bool LotSecurityFlag { get; set; }
        public bool CamerasFlag { get; set; }
        public bool GuardedFlag { get; set; }
        public bool GatedFlag { get; set; }
        public bool OtherSecurityFlag { get; set; }
        public string TruckEntryPreferredStreet { get; set; }
        public string CustomerPickupPreferredLot { get; set; }
        public string PoliceJurisdiction { get; set; }
        public string PoliceJurisdictionPhone { get; set; }
        public bool NumberedSpacesFlag { get; set; }
        /// <summary>
        /// Counts are stored as text, so numeric comparisons need parsing by the caller.
        /// </summary>
        public string NumberOfSpaces { get; set; }
        public string NumberOfVehicles { get; set; }
        public string Notes { get; set; }
        public bool MappingAvailableFlag { get; set; }
        public string ScheduleDaysOfWeek { get; set; }
        public string SchedulePeriod { get; set; }
        public string PhysicalAddress { get; set; }
        public string PhysicalAddress1 { get; set; }
        public string PhysicalCity { get; set; }
        public string PhysicalState { get; set; }
        public string PhysicalZip { get; set; }
        public string PhysicalPhone { get; set; }
        /// <summary>
        /// Nullable, unlike Space's coordinates, so a lot without a position reads as null rather
        /// than 0.
        /// </summary>
        public double? PhysicalLatitude { get; set; }
        public double? PhysicalLongitude { get; set; }
        public bool CorporateApprovalFlag { get; set; }
        public bool BusinessUnitApprovalFlag { get; set; }
        public bool PropertyApprovalFlag { get; set; }
        public string PropertyName { get; set; }
        public int BusinessUnitID { get; set; }
        public string BusinessUnitName { get; set; }
        public int CorporationID { get; set; }
        public string CorporationName { get; set; }
        #endregion
        /// <summary>
        /// Builds a readable garage height with singular or plural units. For example, flag true,
        /// feet 12 and inches 6 give "12 feet, 6 inches"; feet 1 and inches null give "1 foot";
        /// flag true with feet null gives "Unknown"; flag false gives "None". It never returns an
        /// empty string.
        /// </summary>
        public string GetFormattedParkingGarageHeight()
        {
            StringBuilder formattedHeight = new StringBuilder();

            if (this.ParkingGarageFlag)
            {
                if (this.ParkingGarageHeightFeet != null)
                {
                    formattedHeight.Append(this.ParkingGarageHeightFeet.Value).Append(" ");

                    // Only exactly 1 takes the singular, so 0 gives "0 feet" and 1 gives "1 foot".
                    if (this.ParkingGarageHeightFeet.Value != 1)
                        formattedHeight.Append("feet");
                    else
                        formattedHeight.Append("foot");

                    // Inches are appended only inside the feet branch, so inches without feet are
                    // dropped and the result is "Unknown".
                    if (this.ParkingGarageHeightInches != null)
                    {
                        formattedHeight.Append(", ").Append(this.ParkingGarageHeightInches.Value).Append(" ");

                        if (this.ParkingGarageHeightInches.Value != 1)
                            formattedHeight.Append("inches");
                        else
                            formattedHeight.Append("inch");
                    }
                }
                else
                    formattedHeight.Append("Unknown");
            }
            else
                formattedHeight.Append("None");

            return formattedHeight.ToString();
        }
    }

    public class Space : BaseTable
    {
        #region Properties

        /// <summary>
        /// The attribute order differs from the other classes but the effect is the same: an
        /// auto-assigned local key, with SpaceID as the indexed lookup column.
        /// </summary>
        [SQLite.AutoIncrement, SQLite.PrimaryKey]
        public int SpaceInternalID { get; set; }
        [SQLite.Indexed]
        public long SpaceID { get; set; }
        [SQLite.Indexed]
        public long LotID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Non-nullable, so a space saved without a position stores 0 for latitude and longitude.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        #endregion
    }
}
