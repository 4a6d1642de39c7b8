/*
 * Maps one patrol job onto a SQLite table through sqlite-net attributes. The local key is
 * generated on insert, and the job and company-lot ids are indexed for lookups that filter on
 * them. Implementing ILastAlertDateTime lets alert code read and stamp LastAlertDateTime without
 * knowing the concrete type.
 */
using BririDex.Shared.Core.Database;
using QuameFen.Shared.Core.Database.PrivateProperty.Common;
using System;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Patrols
{
    /// <summary>
    /// One locally stored patrol job; the fields are the ones PatrolDataObject brings from the
    /// service, plus the local receipt and alert times.
    /// </summary>
    public class Patrol : BaseTable, ILastAlertDateTime
    {
        /// <summary>
        /// sqlite-net needs a public parameterless constructor to build the rows it reads back.
        /// </summary>
        public Patrol()
        {
        }

        /// <summary>
        /// PatrolInternalID is the local SQLite row key; PatrolJobID is the server's job id, which
        /// every lookup matches on.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int PatrolInternalID { get; set; }

        /// <summary>
        /// The index is not unique, so the table itself does not stop two rows from sharing a job
        /// id.
        /// </summary>
        [SQLite.Indexed]
        public int PatrolJobID { get; set; }
        public int CompanyID { get; set; }
        public int LotID { get; set; }
        [SQLite.Indexed]
        public int CompanyLotID { get; set; }

        /// <summary>
        /// Both are plain DateTime, so a row whose times were never set holds DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime ReceivedDate { get; set; }
        public DateTime LastAlertDateTime { get; set; }

        /// <summary>
        /// Nullable columns tell no value apart from 0. The non-nullable ints and flags read as 0
        /// or false when unset.
        /// </summary>
        public DateTime? CreateTime { get; set; }
        public string JobDescription { get; set; }
        public string Reason { get; set; }
        public string Notes { get; set; }
        public DateTime? ScheduledDate { get; set; }
        public string Status { get; set; }
        public DateTime? StatusTime { get; set; }
        public string AssignmentStatus { get; set; }
        public string AssignedUsername { get; set; }
        public int? AssignedSessionID { get; set; }
        public bool IsDeleted { get; set; }
        public string PhysicalAddress { get; set; }
        public string PhysicalAddress1 { get; set; }
        public string PhysicalCity { get; set; }
        public string PhysicalState { get; set; }
        public string PhysicalZip { get; set; }
        public string PhysicalPhone { get; set; }
        /// <summary>
        /// Latitude and longitude are kept as text, so they must be parsed before any numeric use.
        /// </summary>
        public string PhysicalLatitude { get; set; }
        public string PhysicalLongitude { get; set; }
        public string LotName { get; set; }
        public string PropertyName { get; set; }
        public int AcctID { get; set; }
        public string AccountCode { get; set; }
        public string AccountName { get; set; }
        public bool PatrolFlag { get; set; }
        public int PatrolPriority { get; set; }
        public string Zone { get; set; }
        public bool ParkingGarageFlag { get; set; }
        public int? ParkingGarageHeightFeet { get; set; }
        public int? ParkingGarageHeightInches { get; set; }
        public bool PermitsRequiredFlag { get; set; }
        public bool LotSecurityFlag { get; set; }
        public string TruckEntryPreferredStreet { get; set; }
        public string CustomerPickupPreferredLot { get; set; }
        public string PoliceJurisdiction { get; set; }
        public string PoliceJurisdictionPhone { get; set; }
        public bool NumberedSpacesFlag { get; set; }
        public int? NumberOfSpaces { get; set; }
        public int? NumberOfVehicles { get; set; }
        public string LotNotes { get; set; }
        public bool MappingAvailableFlag { get; set; }
        public string Username { get; set; }
    }
}
