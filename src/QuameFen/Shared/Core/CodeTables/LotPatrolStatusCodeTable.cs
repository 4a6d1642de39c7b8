/*
 * Builds the code table of patrol statuses that can be picked next, given the current status. Each
 * entry pairs a display label with a status code and a number that steps by 10. The constructor
 * upper-cases the input and then chooses exactly one branch. Later stages offer fewer choices, and
 * unassigned, clear and cancel yield an empty table.
 */
using System;

using QuameFen.Shared.Core.CodeTables;
using BririDex.Shared.Core.CodeTables;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.CodeTables
{
	public class LotPatrolStatusCodeTable : CodeTable<string,string>
    {
        #region Public Constants
        public const string STATUS_ASSIGNED = "ASSIGNED";
        public const string STATUS_UNASSIGNED = "UNASSIGNED";
        public const string STATUS_ENROUTE = "ENROUTE";
        public const string STATUS_ARRIVED_VIRTUAL = "@ARRIVED";
        public const string STATUS_ARRIVED = "ARRIVED";
        public const string STATUS_DEPARTED_VIRTUAL = "@DEPARTED";
        public const string STATUS_CLEAR = "CLEAR";
        public const string STATUS_CANCEL = "CANCEL";
        #endregion

        #region Constructors
        public LotPatrolStatusCodeTable(string sCurrentStatus = null)
        {
            // Upper-casing makes matching case-insensitive, so "enroute" takes the same branch as
            // "ENROUTE".
            sCurrentStatus = sCurrentStatus.ForceString().ToUpper();

            Logger.Trace("[LotPatrolStatusCodeTable:LotPatrolStatusCodeTable] sCurrentStatus=" + sCurrentStatus);

            if (sCurrentStatus.ToUpper().Equals(LotPatrolStatusCodeTable.STATUS_ASSIGNED) == true)
            {
                // From ASSIGNED the patrol may go enroute, arrive directly, or clear.
                Add(new CodeTableElement<string, string>("Enroute",STATUS_ENROUTE,10));
                Add(new CodeTableElement<string, string>("Arrived", STATUS_ARRIVED, 20));
                Add(new CodeTableElement<string, string>("Clear", STATUS_CLEAR, 30));
            }
            else if (sCurrentStatus.ToUpper().Equals(LotPatrolStatusCodeTable.STATUS_ENROUTE) == true ||
                     sCurrentStatus.ToUpper().Equals(LotPatrolStatusCodeTable.STATUS_ARRIVED_VIRTUAL) == true)
            {
                // Once enroute, or after a virtual arrival, only arrival or clearing remain.
                Add(new CodeTableElement<string, string>("Arrived", STATUS_ARRIVED, 10));
                Add(new CodeTableElement<string, string>("Clear", STATUS_CLEAR, 20));
            }
            else if (sCurrentStatus.ToUpper().Equals(LotPatrolStatusCodeTable.STATUS_ARRIVED) == true ||
                     sCurrentStatus.ToUpper().Equals(LotPatrolStatusCodeTable.STATUS_DEPARTED_VIRTUAL) == true)
            {
                // After an arrival or a virtual departure, clearing is the only move left.
                Add(new CodeTableElement<string, string>("Clear", STATUS_CLEAR, 10));
            }
            else if (sCurrentStatus.ToUpper().Equals(LotPatrolStatusCodeTable.STATUS_UNASSIGNED) == true ||
                     sCurrentStatus.ToUpper().Equals(LotPatrolStatusCodeTable.STATUS_CLEAR) == true ||
                     sCurrentStatus.ToUpper().Equals(LotPatrolStatusCodeTable.STATUS_CANCEL) == true)
            {
            }
            else
            {
                // UNASSIGNED, CLEAR and CANCEL land in the empty branch above and get no entries.
                // Only an unrecognized value reaches this branch, for example "X" or an empty
                // string. It receives seven entries: every status except CANCEL, including both
                // virtual codes.
                Add(new CodeTableElement<string, string>("Assigned",STATUS_ASSIGNED,10));
                Add(new CodeTableElement<string, string>("Unassigned", STATUS_UNASSIGNED, 20));
                Add(new CodeTableElement<string, string>("Enroute",STATUS_ENROUTE,30));
                Add(new CodeTableElement<string, string>("Arrived", STATUS_ARRIVED, 40));
                Add(new CodeTableElement<string, string>("Arrived (Virtual)",STATUS_ARRIVED_VIRTUAL,50));
                Add(new CodeTableElement<string, string>("Departed (Virtual)", STATUS_DEPARTED_VIRTUAL, 60));
                Add(new CodeTableElement<string, string>("Clear", STATUS_CLEAR, 70));
            }
        }
        #endregion
    }
}
