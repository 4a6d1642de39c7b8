/*
 * Stores timestamped alerts, each with a title and a message, in a SQLite table and keeps that
 * table from growing without bound. AppAlert is the row type. AppAlertDataModel creates and drops
 * the table, inserts alerts, returns all alerts sorted by CreatedDate, and trims old rows.
 * Truncate checks the row count, and once it reaches the high threshold it deletes the oldest rows
 * so that the low-threshold count remains.
 */
#region USINGS
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using SQLite;

using BririDex.Shared.Core.Utilities;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Database;
using QuameFen.Shared.Core.Database.Common.AppAlerts;
#endregion

namespace QuameFen.Shared.Core.Database.Common.AppAlerts
{
    public class AppAlert : BaseTable
    {
        #region CONSTRUCTORS
        public AppAlert()
        {

        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// SQLite assigns this key on insert. Truncate collects these IDs to choose which rows to
        /// delete.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int AppAlertInternalID
        {
            get;
            set;
        }

        /// <summary>
        /// Both QueryAll and Truncate sort on this column, which is why it is indexed.
        /// </summary>
        [Indexed]
        public DateTime CreatedDate
        {
            get;
            set;
        }

        public String Title
        {
            get;
            set;
        }

        public String Message
        {
            get;
            set;
        }
        #endregion  
    }
}

namespace QuameFen.Shared.Core.Database.Common.AppAlerts
{
    public class AppAlertDataModel : RangerDataModel
    {
        #region CONSTANTS
        /// <summary>
        /// Truncate acts only at or above the high value, and then cuts back to the low value. With
        /// 80 rows it deletes 30 and leaves 50. With 74 rows it deletes nothing. Because of the gap
        /// between the two values, a trim is not needed after each new alert.
        /// </summary>
        protected const int TRUNCATE_LOW_THRESHOLD = 50;
        protected const int TRUNCATE_HIGH_THRESHOLD = 75;
        #endregion  

        #region CONSTRUCTORS
        public AppAlertDataModel()
        {
            Logger.Trace("[AppAlertDataModel:AppAlertDataModel]");
        }
        #endregion

        #region CREATE & DROP
        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            Logger.Trace("[AppAlertDataModel:CreateTables]");

            // Besides the attributes on AppAlert, CreateFlags.None requests no extra table
            // options.
            return await oConn.CreateTablesAsync(CreateFlags.None, typeof(AppAlert));
        }

        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            Logger.Trace("[AppAlertDataModel:DropTables]");

            int iResult = await oConn.DropTableAsync<AppAlert>();

            Logger.Trace("[AppAlertDataModel:DropTables] FINAL iResult1=" + iResult);

            return iResult;
        }
        #endregion

        #region INSERT
        public async Task<bool> InsertAppAlert(String sTitle, String sMessage, DateTime dCreatedDate)
        {
            AppAlert oAppAlert = new AppAlert();

            oAppAlert.Title = sTitle.ForceString();
            oAppAlert.Message = sMessage.ForceString();
            oAppAlert.CreatedDate = dCreatedDate;

            bool bSuccess = await InsertAppAlert(oAppAlert);

            return bSuccess;
        }

        /// <summary>
        /// A null alert returns false without touching the database.
        /// </summary>
        public async Task<bool> InsertAppAlert(AppAlert oAppAlert)
        {
            bool bSuccess = false;

            Logger.Trace("[AppAlertDataModel:InsertAppAlert]");

            if (oAppAlert != null)
            {
                bSuccess = await this.Insert<AppAlert>(oAppAlert);
            }

            Logger.Trace("[AppAlertDataModel:InsertAppAlert] bSuccess=" + bSuccess);

            return bSuccess;
        }
        #endregion

        #region QUERY
        public async Task<List<AppAlert>> QueryAll(bool bNewestFirst = true)
        {
            // Builds the order key s => s.CreatedDate by hand from the property getter. It is
            // passed to Query together with a null filter, so every row is read.
            var oAppAlertParameter = Expression.Parameter(typeof(AppAlert), "s");

            List<AppAlert> oQueryResult = null;

            Logger.Trace("[AppAlertDataModel:QueryAll]");

            // The last argument acts as the ascending flag. The default bNewestFirst = true passes
            // false, so the newest alerts come first. Truncate passes true to get the oldest
            // first.
            oQueryResult = await this.Query<AppAlert, DateTime>(null,
                                                               Expression.Lambda<Func<AppAlert, DateTime>>(
                                                                Expression.Property(oAppAlertParameter, typeof(AppAlert).GetMethod("get_CreatedDate")),
                                                                                                             new ParameterExpression[] { oAppAlertParameter }),
                                                                          !bNewestFirst);


            if (oQueryResult != null)
            {
                Logger.Trace("[AppAlertDataModel:QueryAll] oQueryResult.Count=" + oQueryResult.Count);
            }

            else
            {
                Logger.Trace("[AppAlertDataModel:QueryAll] Not Found");
                // A null result is replaced with an empty list, so callers get an empty list
                // instead of null.
                oQueryResult = new List<AppAlert>() ;
            }

            Logger.Trace("[AppAlertDataModel:QueryAll] Complete");

            return oQueryResult;
        }
        #endregion 

        #region MAINTENANCE METHODS

        // Reduces the cost of queries with no where clause by limiting the number of records processed
        public async Task<int> Truncate()
        {
            int iStartCount = 0;
	        int iDeleteCount = 0;
	        int iEndCount = 0;

            // The cast to a null predicate picks the typed overload and counts every row in the
            // table.
            iStartCount = await this.QueryCount<AppAlert>((Expression<Func<AppAlert, bool>>)null);

            Logger.Trace("[AppAlertDataModel:Truncate] iStartCount=" + iStartCount);

            // Clean up the oldest alerts if threshold is met
            if (iStartCount >= TRUNCATE_HIGH_THRESHOLD)
            {
                var oAppAlertParameter = Expression.Parameter(typeof(AppAlert), "s");

                // This is the number of rows to remove so that exactly the low-threshold count is
                // left. For example, 90 rows gives 40 deletions.
                iDeleteCount = iStartCount - TRUNCATE_LOW_THRESHOLD;

                List<AppAlert> oResult = await this.Query<AppAlert, DateTime>(null, 
                                                                              Expression.Lambda<Func<AppAlert, DateTime>>(
                                                                                    Expression.Property(oAppAlertParameter, typeof(AppAlert).GetMethod("get_CreatedDate")),
                                                                                                                            new ParameterExpression[] { oAppAlertParameter }),
                                                                                                                            true);


                // The result is sorted oldest first, so its first iDeleteCount entries are the
                // oldest alerts.
                if (oResult != null)
                {
                    var oDeleteIDs = new List<int>();

                    for (var i = 0; i < iDeleteCount; i++)
                    {
                        // Delete the oldest records above the low threshold
                        if (oResult.Count > 0)
                        {
                            if (oResult[i] != null)
                            {
                                Logger.Trace("[AppAlertDataModel:Truncate] Delete=" + oResult[i].ToString());

                                oDeleteIDs.Add(oResult[i].AppAlertInternalID);
                            }
                        }
                    }

                    // The IDs are joined with no separator, so adjacent numbers run together in
                    // the log.
                    Logger.Trace("[AppEventModel:Truncate] oDeleteIDs=" + ((oDeleteIDs != null) ? String.Concat(oDeleteIDs.Select(o => o.ToString())) : "NULL!!!"));

                    // All the chosen rows are removed with one predicate-based delete over the
                    // collected IDs.
                    await this.Delete<AppAlert>(d => oDeleteIDs.Contains(d.AppAlertInternalID));
                }
            }

            // Grab the latest count of records AFTER executing the maintenence methods
            iEndCount = await this.QueryCount<AppAlert>((Expression<Func<AppAlert, bool>>)null);

            Logger.Trace("[AppAlertDataModel:Truncate] iEndCount=" + iEndCount);

            // The deleted count is measured by recounting the rows, not taken from iDeleteCount.
            Logger.Trace("[AppAlertDataModel:Truncate] Deleted = " + (iStartCount - iEndCount));

            // Returns the number of rows actually removed. This is 0 whenever the start count was
            // below the high threshold.
            return iStartCount - iEndCount;
        }
        #endregion 
    }
}
