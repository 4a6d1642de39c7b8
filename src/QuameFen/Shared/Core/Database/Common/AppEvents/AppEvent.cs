/*
 * Defines a SQLite table row for an application event: an auto-incremented integer key, indexed
 * creation date, category and priority columns, and free-text subject and description, plus a
 * helper that formats the key and date for display.
 */
using System;

using BririDex.Shared.Core.Database;

using SQLite;

namespace QuameFen.Shared.Core.Database.Common.AppEvents
{
    public class AppEvent : BaseTable
    {
        #region Constructors

        public AppEvent() : base()
        {
        }

        #endregion Constructors

        #region Properties

        [PrimaryKey, AutoIncrement]
        public int AppEventInternalID { get; set; }
        [Indexed]
        public DateTime CreatedDate { get; set; }
        [Indexed]
        public AppEventCategoryType Category { get; set; }

        [Indexed]
        public AppEventPriorityType Priority { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds "ID #" plus the key plus " created ", then the date using the current culture's
        /// abbreviated day and month names, day without a leading zero, and 12-hour time with an
        /// AM/PM designator. No year is included.
        /// </summary>
        public string GetFormattedIdAndDateTime()
        {
            return "ID #" + this.AppEventInternalID.ToString() + " created " + this.CreatedDate.ToString("ddd, MMM d @ h:mm:ss tt");
        }

        #endregion Methods
    }
}
