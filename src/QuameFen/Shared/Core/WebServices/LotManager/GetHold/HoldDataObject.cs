/*
 * One hold record in a getHolds response, as a BaseJsonObject. The constructor sets ID and JobID
 * to -1 and every string property to empty, so unassigned fields are never null. Creation and
 * release are kept in parallel groups of name, badge number, comments, username and timestamp.
 * Every timestamp is a plain string, including the separate TzAdjusted variants, so no date
 * parsing or time zone conversion happens in this type.
 */
using System;

using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetHold
{
    public class HoldDataObject : BaseJsonObject
    {
        public HoldDataObject() : base()
        {
            ID = -1;
            JobID = -1;
            AccountCode = string.Empty;
            Type = string.Empty;
            Status = string.Empty;
            CreateName = string.Empty;
            CreateBadgeNumber = string.Empty;
            CreateComments = string.Empty;
            ReleaseName = string.Empty;
            ReleaseBadgeNumber = string.Empty;
            ReleaseComments = string.Empty;
            LastModifiedBy = string.Empty;
            LastModifiedDate = string.Empty;
            CreateUsername = string.Empty;
            CreateTimestamp = string.Empty;
            ReleaseUsername = string.Empty;
            ReleaseTimestamp = string.Empty;
            // Each time zone adjusted value is stored beside its raw timestamp rather than derived
            // from it, so the two can differ and callers choose which one to show.
            CreateTimestampTzAdjusted = string.Empty;
            ReleaseTimestampTzAdjusted = string.Empty;
        }

        public long ID { get; set; }
        public long JobID { get; set; }
        public string AccountCode { get; set; }
        public string Type { get; set; }
        public string Status { get; set; }
        public string CreateName { get; set; }
        public string CreateBadgeNumber { get; set; }
        public string CreateComments { get; set; }
        public string ReleaseName { get; set; }
        public string ReleaseBadgeNumber { get; set; }
        public string ReleaseComments { get; set; }
        public string LastModifiedBy { get; set; }
        public string LastModifiedDate { get; set; }
        public string CreateUsername { get; set; }
        public string CreateTimestamp { get; set; }
        public string ReleaseUsername { get; set; }
        public string ReleaseTimestamp { get; set; }
        public string CreateTimestampTzAdjusted { get; set; }
        public string ReleaseTimestampTzAdjusted { get; set; }

    }
}
