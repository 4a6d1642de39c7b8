/*
 * Status record for saveStatus: a status string, meant to be one of the STATUS_ constants, and the
 * time it applies. Nothing restricts status to those values.
 */
using System;

using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus
{
    // class StatusDataObject
    public class StatusDataObject : BaseJsonObject
    {
        // consts
        public const string STATUS_ASSIGNED = "ASSIGNED";
        public const string STATUS_UNASSIGNED = "UNASSIGNED";
        public const string STATUS_ENROUTE = "ENROUTE";
        public const string STATUS_ARRIVED = "ARRIVED";
        public const string STATUS_CLEAR = "CLEAR";
        public const string STATUS_CANCEL = "CANCEL";

        // ctor()
        public StatusDataObject()
        {
            // Empty until a caller assigns one of the constants.
            status = string.Empty;
            // Local time, not UTC, taken when the object is built rather than when it is sent.
            statusTime = DateTime.Now;
        }

        // properties
        public string status { get; set; }
        public DateTime statusTime { get; set; }
    }
}
