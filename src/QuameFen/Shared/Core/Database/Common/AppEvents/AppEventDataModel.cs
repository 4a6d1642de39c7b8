/*
 * Keeps app events in a SQLite table through the base data model: it creates and drops the table,
 * inserts events, reads them filtered by minimum priority and sorted by creation time, and trims
 * old rows. The string-based insert builds an AppEvent and passes it to the object overload, which
 * calls the base Insert. The query and trim methods build expression trees by hand, getting
 * property getters by reflection, and hand them to the base Query, QueryCount and Delete. Truncate
 * counts the rows, deletes the oldest only once the count reaches 225, and returns how many rows
 * the count dropped by.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using SQLite;

namespace QuameFen.Shared.Core.Database.Common.AppEvents
{
    public class AppEventDataModel : RangerDataModel
    {
        /// <summary>
        /// The two thresholds form a band: trimming starts only at 225 rows and cuts back to 200,
        /// so it does not run again on every insert once 200 is passed. For example, 230 rows leads
        /// to 30 deletions, leaving 200.
        /// </summary>
        protected const int TRUNCATE_LOW_THRESHOLD = 200;
        protected const int TRUNCATE_HIGH_THRESHOLD = (TRUNCATE_LOW_THRESHOLD + 25);

        public AppEventDataModel()
            : base()
        {
            Logger.Trace("[AppEventDataModel:AppEventDataModel]");
        }

        //-------------
        // Create Tables
        protected async override Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            CreateTablesResult oCreateResult = null;
            Logger.Trace("[AppEventDataModel:CreateTables]");
            oCreateResult = await oConn.CreateTablesAsync(CreateFlags.None, typeof(AppEvent));

            return oCreateResult;
        }

        //-------------
        // Drop Tables
        protected async override Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            int iResult1 = 0;
            Logger.Trace("[AppEventDataModel:DropTables]");

            iResult1 = await oConn.DropTableAsync<AppEvent>();
            Logger.Trace("[AppEventDataModel:DropTables] FINAL iResult1=" + iResult1);

            return iResult1;
        }

        public async Task<bool> InsertAppEvent(string sSubject, string sDescription, AppEventCategoryType eCategory, AppEventPriorityType ePriority = AppEventPriorityType.Informative)
        {
            bool bSuccess = false;

            AppEvent oAppEvent = new AppEvent();
            // CreatedDate is local time and is the sort key for both QueryByPriority and Truncate.
            oAppEvent.CreatedDate = DateTime.Now;
            oAppEvent.Category = eCategory;
            oAppEvent.Priority = ePriority;
            oAppEvent.Subject = StringUtilities.ForceString(sSubject);
            oAppEvent.Description = StringUtilities.ForceString(sDescription);

            bSuccess = await InsertAppEvent(oAppEvent);

            return bSuccess;
        }

        public async Task<bool> InsertAppEvent(AppEvent oAppEvent)
        {
            bool bSuccess = false;
            Logger.Trace("[AppEventDataModel:InsertAppEvent]");

            // A null event never reaches the database, and the method returns false.
            if (oAppEvent != null)
            {
                bSuccess = await base.Insert<AppEvent>(oAppEvent);
            }
            Logger.Trace("[AppEventDataModel:InsertAppEvent] bSuccess=" + bSuccess);
            return bSuccess;
        }

        public async Task<List<AppEvent>> QueryByPriority(AppEventPriorityType ePriority = AppEventPriorityType.Verbose, bool bNewestFirst = true)
        {
            List<AppEvent> oResult = null;

            // The filter and sort lambdas each get their own parameter expression, because each
            // lambda must declare the parameter its body uses.
            var oFilterParameter = Expression.Parameter(typeof(AppEvent), "f");            
            var oSortParameter = Expression.Parameter(typeof(AppEvent), "s");

            oResult = null;

            Logger.Trace("[AppEventDataModel:QueryByPriority]");
            // The filter casts Priority and ePriority to int and keeps rows where Priority >=
            // ePriority, so the enum's numeric order sets the cutoff. With the default Verbose,
            // every priority whose value is at least Verbose's is returned. The last argument is
            // the inverse of bNewestFirst, so true asks for oldest first.
            List<AppEvent> oQueryResult = await base.Query<AppEvent, DateTime>(
                Expression.Lambda<Func<AppEvent, bool>>(
                    Expression.GreaterThanOrEqual(
                        Expression.Convert(
                            Expression.Property(
                                oFilterParameter,
                                typeof(AppEvent).GetMethod("get_Priority")
                            ),
                            typeof(int)
                        ),
                        Expression.Convert(
                            Expression.Constant(ePriority),
                            typeof(int)
                        )
                    ),
                    oFilterParameter
                ),
                Expression.Lambda<Func<AppEvent, DateTime>>(
                    Expression.Property(
                        oSortParameter,
                        typeof(AppEvent).GetMethod("get_CreatedDate")
                    ),
                    oSortParameter
                ),
                !bNewestFirst);

            // A null result becomes an empty list, so callers get a list even when nothing
            // matched.
            if (oQueryResult != null)
            {
                Logger.Trace("[AppEventDataModel:QueryByPriority] oQueryResult.Count=" + oQueryResult.Count);
                oResult = oQueryResult;
            }
            else
            {
                Logger.Trace("[AppEventDataModel:QueryByPriority] Not Found");
                oResult = new List<AppEvent>();
            }

            Logger.Trace("[AppEventDataModel:QueryByPriority] Complete");
            return oResult;
        }

        public async Task<int> Truncate()
        {
            int iStartCount = 0;
            int iDeletedCount = 0;
            int iEndCount = 0;

            // A null filter counts every row in the table.
            iStartCount = await QueryCount<AppEvent>((Expression<Func<AppEvent, bool>>)null);
            Logger.Trace("[AppEventDataModel:Truncate] iStartCount=" + iStartCount);
            // Below 225 rows nothing is deleted, and the recount at the end makes the method
            // return 0.
            if (iStartCount >= TRUNCATE_HIGH_THRESHOLD)
            {
                var oSortParameter = Expression.Parameter(typeof(AppEvent), "s");
                // This is the number of rows to remove to get back to 200. For example, 226 rows
                // gives 26.
                iDeletedCount = iStartCount - TRUNCATE_LOW_THRESHOLD;

                // There is no filter, and the sort flag is true, the same value QueryByPriority
                // passes for oldest first, so the leading entries are the oldest events.
                List<AppEvent> oQueryResult = await base.Query<AppEvent, DateTime>(
                    null,
                    Expression.Lambda<Func<AppEvent, DateTime>>(
                        Expression.Property(
                            oSortParameter,
                            typeof(AppEvent).GetMethod("get_CreatedDate")
                        ),
                        oSortParameter
                    ),
                    true
                );
                if (oQueryResult != null)
                {
                    var oDeleteParameter = Expression.Parameter(typeof(AppEvent), "d");

                    var oDeleteIDs = new List<int>();
                    // This collects the internal IDs of the first iDeletedCount rows, which are
                    // the oldest ones.
                    for (int i = 0; i < iDeletedCount; i++)
                    {
                        if (oQueryResult.Count > 0 && oQueryResult[i] != null)
                        {
                            Logger.Trace("[AppEventDataModel:Truncate] Delete=" + oQueryResult[i].ToString());
                            oDeleteIDs.Add(oQueryResult[i].AppEventInternalID);
                        }
                    }
                    Logger.Trace("[AppEventModel:Truncate] oDeleteIDs=" + ((oDeleteIDs != null) ? String.Concat(oDeleteIDs.Select(o => o.ToString())) : "NULL!!!"));

                    // A single delete removes every row whose AppEventInternalID is in the
                    // collected list, rather than deleting the rows one at a time.
                    bool bResult = await base.Delete<AppEvent>(
                        Expression.Lambda<Func<AppEvent, bool>>(
                            Expression.Call(
                                Expression.Constant(oDeleteIDs),
                                typeof(List<int>).GetMethod("Contains", new Type[] { typeof(int) }),
                                Expression.Property(
                                    oDeleteParameter,
                                    typeof(AppEvent).GetMethod("get_AppEventInternalID")
                                )
                            ),
                            oDeleteParameter
                        )
                    );
                }
            }
            // The return value comes from a second count, not from the Delete result, so it
            // reports the drop in row count between the start and the end.
            iEndCount = await QueryCount<AppEvent>((Expression<Func<AppEvent, bool>>)null);
            Logger.Trace("[AppEventDataModel:Truncate] iEndCount=" + iEndCount);
            Logger.Trace("[AppEventDataModel:Truncate] Deleted = " + (iStartCount - iEndCount));
            return iStartCount - iEndCount;
        }
    }
}
