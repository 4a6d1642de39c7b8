/*
 * Builds a code table of violation status choices. Each entry pairs a display label with a status
 * code and a number in steps of ten. With no current status, the table lists all eleven statuses.
 * With a current status, it lists only a short set of target statuses for that status. The status
 * is upper-cased before it is compared, so case does not matter. A status with no branch, such as
 * FIXED or DISPATCH, gets an empty table, and IsEditable then reports false.
 */
using System;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.CodeTables;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.CodeTables {
    public class PPViolationStatusCodeTable : CodeTable<string, string> {
        // --------------------------------------------------------------------
        // CONSTANTS
        // --------------------------------------------------------------------
        public const string STATUS_DISALLOWED = "DISALLOWED";
        public const string STATUS_INFRACTION = "INFRACTION";
        public const string STATUS_TAGGED = "TAGGED";
        /// <summary>
        /// The stored code is the shortened OPPORTUN, not the full word, and the constructor's
        /// comparisons match against this value.
        /// </summary>
        public const string STATUS_OPPORTUNITY = "OPPORTUN";
        public const string STATUS_VALIDATED = "VALIDATED";
        public const string STATUS_WAITING = "WAITING";
        public const string STATUS_DISPATCH = "DISPATCH";
        public const string STATUS_FIXED = "FIXED";
        public const string STATUS_MISSING = "MISSING";
        public const string STATUS_CANCELLED = "CANCELLED";
        public const string STATUS_NEW = "NEW";

        /// <summary>
        /// A null status (the default) means the full list. Any other value picks one of the short
        /// lists below, or none at all.
        /// </summary>
        public PPViolationStatusCodeTable(string sCurrentStatus = null)
            : base() {
            Logger.Trace("[PPViolationStatusCodeTable:PPViolationStatusCodeTable] sCurrentStatus=" +
                        sCurrentStatus.ForceString("NULL!!"));

            if (sCurrentStatus == null) {
                this.Add(new CodeTableElement<string, string>("Disallowed", STATUS_DISALLOWED, 10));
                this.Add(new CodeTableElement<string, string>("Infraction", STATUS_INFRACTION, 20));
                this.Add(new CodeTableElement<string, string>("Tagged", STATUS_TAGGED, 30));
                this.Add(new CodeTableElement<string, string>("Opportunity", STATUS_OPPORTUNITY, 40));
                this.Add(new CodeTableElement<string, string>("Validated", STATUS_VALIDATED, 50));
                this.Add(new CodeTableElement<string, string>("Waiting", STATUS_WAITING, 60));
                this.Add(new CodeTableElement<string, string>("Dispatch", STATUS_DISPATCH, 70));
                this.Add(new CodeTableElement<string, string>("Fixed", STATUS_FIXED, 80));
                this.Add(new CodeTableElement<string, string>("Missing", STATUS_MISSING, 90));
                this.Add(new CodeTableElement<string, string>("Cancelled", STATUS_CANCELLED, 100));
                this.Add(new CodeTableElement<string, string>("New", STATUS_NEW, 110));
            }
            else if (sCurrentStatus.ToUpper().Equals(STATUS_INFRACTION)) {
                this.Add(new CodeTableElement<string, string>("Fixed", STATUS_FIXED, 10));
                this.Add(new CodeTableElement<string, string>("Missing", STATUS_MISSING, 20));
                this.Add(new CodeTableElement<string, string>("Tagged", STATUS_TAGGED, 30));
            }
            else if (sCurrentStatus.ToUpper().Equals(STATUS_OPPORTUNITY)) {
                this.Add(new CodeTableElement<string, string>("Fixed", STATUS_FIXED, 10));
                this.Add(new CodeTableElement<string, string>("Missing", STATUS_MISSING, 20));
                this.Add(new CodeTableElement<string, string>("Validated", STATUS_VALIDATED, 30));
            }
            else if (sCurrentStatus.ToUpper().Equals(STATUS_WAITING)) {
                this.Add(new CodeTableElement<string, string>("Fixed", STATUS_FIXED, 10));
                this.Add(new CodeTableElement<string, string>("Missing", STATUS_MISSING, 20));
            }
            else if (sCurrentStatus.ToUpper().Equals(STATUS_VALIDATED)) {
                this.Add(new CodeTableElement<string, string>("Fixed", STATUS_FIXED, 10));
            }
        }

        /// <summary>
        /// Editable means at least one entry was added. A null status gives 11 entries and so true.
        /// "VALIDATED" gives 1 entry and true. "NEW" gives 0 entries and false.
        /// </summary>
        public bool IsEditable() {
            return (this.Count > 0);
        }
    }
}
