/*
 * Builds the list of tow statuses a user may pick, each entry a display name, a status code and a
 * third value in steps of 10, chosen by the current status. With no current status it lists all
 * eight statuses; from None, Hooked or Dropped it lists only the allowed next statuses; any other
 * status leaves the table empty, which IsEditable reports as not editable.
 */
using BririDex.Shared.Core.CodeTables;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.CodeTables
{
    public class PPTowStatusCodeTable : CodeTable<string, long>
    {
        #region constants
        public const long STATUS_NONE = 0L;
        public const long STATUS_ENROUTE = 1002L;
        public const long STATUS_ARRIVED = 1003L;
        public const long STATUS_HOOKED = 1005L;
        public const long STATUS_DROPPED = 1018L;
        public const long STATUS_PRICING = 1019L;
        /// <summary>
        /// The codes are not in display order: Clear 1007 and Quick Clear 1006 fall below Dropped
        /// 1018, so sorting by code differs from the constructor's order.
        /// </summary>
        public const long STATUS_CLEAR = 1007L;
        public const long STATUS_QUICKCLEAR = 1006L;
        #endregion constants


        /// <summary>
        /// A null status means nothing is set yet, so every status is offered.
        /// </summary>
        public PPTowStatusCodeTable(long? lCurrentStatus = null)
        {
            Logger.Trace("[PPTowStatusCodeTable:PPTowStatusCodeTable] sCurrentStatus=" + StringUtilities.ForceString(lCurrentStatus, "NULL!!"));
            if (lCurrentStatus == null)
            {
                Add(new CodeTableElement<string, long>("None", STATUS_NONE, 10));
                Add(new CodeTableElement<string, long>("Enroute", STATUS_ENROUTE, 20));
                Add(new CodeTableElement<string, long>("Arrived", STATUS_ARRIVED, 30));
                Add(new CodeTableElement<string, long>("Hooked", STATUS_HOOKED, 40));
                Add(new CodeTableElement<string, long>("Dropped", STATUS_DROPPED, 50));
                Add(new CodeTableElement<string, long>("Pricing", STATUS_PRICING, 60));
                Add(new CodeTableElement<string, long>("Clear", STATUS_CLEAR, 70));
                Add(new CodeTableElement<string, long>("Quick Clear", STATUS_QUICKCLEAR, 80));
            }
            else if (lCurrentStatus == STATUS_NONE)
            {
                // From None the only next step is Hooked.
                Add(new CodeTableElement<string, long>("Hooked", STATUS_HOOKED, 10));
            }
            else if (lCurrentStatus == STATUS_HOOKED)
            {
                // From Hooked the vehicle can be dropped or quick-cleared.
                Add(new CodeTableElement<string, long>("Dropped", STATUS_DROPPED, 10));
                Add(new CodeTableElement<string, long>("Quick Clear", STATUS_QUICKCLEAR, 20));
            }
            else if (lCurrentStatus == STATUS_DROPPED)
            {
                // Enroute, Arrived, Pricing, Clear and Quick Clear match no branch and add
                // nothing.
                Add(new CodeTableElement<string, long>("Quick Clear", STATUS_QUICKCLEAR, 10));
            }
        }


        /// <summary>
        /// For example, a current status of 1007 (Clear) adds no entries, so Count is 0 and this
        /// returns false.
        /// </summary>
        public bool IsEditable()
        {
            return Count > 0;
        }
    }
}
