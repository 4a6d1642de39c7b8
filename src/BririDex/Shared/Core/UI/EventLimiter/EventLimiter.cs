using System;
using System.Collections.Generic;

namespace BririDex.Shared.Core.UI.EventLimiter
{
    /// <summary>
    /// Per-target throttle. The last accepted time of each target is kept, keyed by the object
    /// itself with default equality.
    /// </summary>
    public class EventLimiter
    {
        /// <summary>
        /// The default interval is one second.
        /// </summary>
        public EventLimiter() : this(new TimeSpan(0, 0, 1)) { }
        public EventLimiter(TimeSpan oInterval)
        {
            Interval = oInterval;

            Diagnostics.Logger.Trace("[EventLimiter:EventLimiter]");
        }

        public TimeSpan Interval { get; set; }

        protected Dictionary<object, DateTime> m_oDictionary = new Dictionary<object, DateTime>();

        /// PUBLIC METHODS

        public bool
        IsEventTooSoon(object oTarget)
        {
            bool bResult = false;

            /// Capture Current DateTime and shadow for old DateTime if it exists...

            DateTime dtNow = DateTime.Now;
            DateTime dtOld;

            // Example with a one second interval: a tap accepted at 0 ms, then one at 400 ms, is
            // too soon and leaves 0 ms stored. A tap at 1000 ms compares equal, so it is accepted.
            if (m_oDictionary.ContainsKey(oTarget) == true)
            {
                if (m_oDictionary.TryGetValue(oTarget, out dtOld) == true)
                {
                    // DateTime.Now is local time. A backward clock change makes the difference
                    // negative, which also counts as too soon.
                    TimeSpan tsDifference = dtNow - dtOld;

                    int iCompare = TimeSpan.Compare(tsDifference, this.Interval);

                    Diagnostics.Logger.Trace("[EventLimiter:IsEventTooSoon] tsDifference.TotalMilliseconds=" + tsDifference.TotalMilliseconds);
                    Diagnostics.Logger.Trace("[EventLimiter:IsEventTooSoon] iCompare=" + iCompare);
                    
                    /// DateTime difference is less than the Interval, so kill the click event...

                    if (iCompare == -1)
                    {
                        bResult = true;
                    }
                }

                /// If the time is valid, remove the key...

                if (bResult == false)
                {
                    // Only an accepted event replaces the stored time, so the interval runs from
                    // the last accepted event, not the last tap.
                    m_oDictionary.Remove(oTarget);
                }
            }

            /// Regardless, we need to add it just in case it is not...

            if (m_oDictionary.ContainsKey(oTarget) == false)
            {
                m_oDictionary.Add(oTarget, dtNow);
            }

            /// STATUS...

            if (bResult == true)
            {
                Diagnostics.Logger.Trace("[EventLimiter:IsEventTooSoon] TOO SOON! Event should be ignored.");
            }

            /// RETURN RESULT...

            return bResult;
        }
    }
}
