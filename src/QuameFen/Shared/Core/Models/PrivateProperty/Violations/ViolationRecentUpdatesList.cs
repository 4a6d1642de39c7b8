using System;
using System.Collections.Generic;
using System.Linq;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core;
using QuameFen.Shared.Core.Models.PrivateProperty;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations
{
    /// <summary>
    /// Keeps a list of 'Recently Updated' violations Keyed off ID.
    /// 
    /// Throws out all keys after a period of time has passed.
    /// </summary>
    public class ViolationRecentUpdatesList : List<long>
    {
        #region Constructors

        public ViolationRecentUpdatesList()
            : base()
        {
            Logger.Trace("[ViolationRecentUpdatesList:ViolationRecentUpdatesList]");
            // MinValue makes the first add see a huge gap and clear the still-empty list.
            this.LastUpdatedTimestamp = DateTime.MinValue;
        }

        #endregion Constructors

        #region Accessors/Mutators

        // The last time anything was added to this list.
        protected DateTime LastUpdatedTimestamp
        {
            get;
            set;
        }
        #endregion Accessors/Mutators

        #region Public methods

        protected const int SECONDS_TO_KEEP_LIST = 120;
        /// <summary>
        /// Attempts to add a violation ID to this list.
        /// 
        /// The contents of this list are cleared if it has been more than 
        /// SECONDS_TO_KEEP_LIST since the last component was added.
        /// </summary>
        /// <param name="lViolationID"></param>
        public void RecentlyUpdated(long lViolationID)
        {
            DateTime now = DateTime.Now;

            // The window slides because it is measured from the previous add, not the first. Adds
            // at 0s, 100s and 200s keep all three IDs, and an add at 321s clears them first.
            TimeSpan ts = now - LastUpdatedTimestamp;
            if (ts.TotalSeconds > SECONDS_TO_KEEP_LIST)
            {
                this.Clear();
            }
            // A repeated ID is appended again, not skipped.
            this.Add(lViolationID);
            this.LastUpdatedTimestamp = now;

            Logger.Trace("[ViolationRecentUpdatesList:RecentlyUpdated] lViolationID=" + lViolationID);
            Logger.Trace("[ViolationRecentUpdatesList:RecentlyUpdated] this=" + String.Concat(this.Select((o) => { return o.ToString(); })));
        }

        /// <summary>
        /// Age is not checked here, so an old ID keeps reporting true until the next add clears the
        /// list.
        /// </summary>
        public bool IsRecentlyUpdated(long lViolationID)
        {
            Logger.Trace("[ViolationRecentUpdatesList:IsRecentlyUpdated] lViolationID=" + lViolationID);
            bool bUpdated = this.Contains(lViolationID);

            Logger.Trace("[ViolationRecentUpdatesList:IsRecentlyUpdated] bUpdated=" + bUpdated);
            return bUpdated;
        }
        #endregion Public methods
    }
}
