/*
 * Base class for data models stored in SQLite. It gets one async connection from the
 * DatabaseManager registered in the TinyIoC container, creates tables through a derived class's
 * CreateTables on first use, and offers generic query, count, insert, bulk insert, update and
 * delete helpers built on that connection. Every data helper calls Initialize on its connection
 * before touching a table, and DataModelInitiailized is the shared state that makes table creation
 * happen once until Destroy clears it. Writes run inside RunInTransactionAsync, and Insert and
 * Delete share DeleteWithinTransaction for their deletes. Most helpers log exceptions through
 * Logger.Trace and return null, default, 0 or false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using SQLite;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Core.Database
{
    /// <summary>
    /// Base class for all Data Models.
    /// </summary>
	public abstract class BaseDataModel
	{
		/// <summary>
		/// A new model starts uninitialized, so its first data call runs CreateTables through
		/// Initialize.
		/// </summary>
		public BaseDataModel()
		{
			this.DataModelInitiailized = false;
		}
        #region properties
        /// <summary>
        /// Only this base class sets this flag: Initialize sets it true once CreateTables returns a
        /// non-null result, and Destroy sets it false after DropTables runs. Derived classes can
        /// read it but not set it.
        /// </summary>
        protected bool DataModelInitiailized { get; private set; }        
        #endregion properties

        #region core 
        /// <summary>
        /// Get SQLite connection. Throws if no connection has been registered with the
        /// Shared.Core Dependendency Injection System on this platform. 
        /// </summary>
        /// <returns></returns>
        protected SQLiteAsyncConnection GetConnection()
        {
            // Stays null unless a DatabaseManager is resolved and holds a connection; either gap
            // ends in the throw below.
            SQLiteAsyncConnection oConn = null;

            Logger.Trace("[BaseDataModel:GetConnection]");

            // The manager is looked up on every call, so the connection in use is whatever the
            // registered DatabaseManager holds at that moment.
            DatabaseManager dbMgr = TinyIoC.TinyIoCContainer.Current.Resolve<DatabaseManager>();

            // On Platforms where there is no Database (i.e. Server), this will be true
            if( dbMgr != null )
            {
                oConn = dbMgr.Connection;
            }

            if (oConn == null)
            {
                // Helpers that call this inside their try block (QueryCore, QueryCountCore,
                // InsertCore, UpdateCore, DeleteCore) log this and return their empty value.
                // BulkInsert, Destroy() and Initialize() call it outside any try, so the exception
                // reaches their callers.
                throw new Exception("[BaseDataModel:GetConnection] NULL CONNECTION");
            }

            return oConn;
        }

        /// <summary>
        /// Derived classes should create the tables they need (i.e. if different platform different tables)
        /// </summary>
        /// <returns></returns>
        protected virtual async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            // The default result is non-null, so a model that does not override this still counts
            // as initialized after its first Initialize.
            return new CreateTablesResult();
        }

        /// <summary>
        /// Derived classes should drop any tables that were created here.
        /// </summary>
        /// <returns></returns>
        protected virtual async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            // Destroy reports success only when this returns exactly 1, so with this default
            // Destroy returns false, though it still clears the initialized flag.
            return 0;
        }

        /// <summary>
        /// Initialize the model.
        /// </summary>
        protected virtual async Task<bool> Initialize()
		{
            // GetConnection runs here, before the try in the overload, so a missing connection
            // throws out of this method instead of returning false.
            return await Initialize(this.GetConnection());
        }

        /// <summary>
        /// Initialize the model. 
        /// NOTE: if derived class has it's own initialize that overrides this one, it should explicitly call this base class initialize to
        /// insure the tables are initialized.
        /// </summary>
        protected virtual async Task<bool> Initialize(SQLiteAsyncConnection oConn)
        {
            // Once the flag is true, later calls return true at once without calling CreateTables
            // again. A null connection or a null CreateTables result leaves the flag false. An
            // exception from CreateTables is logged and also gives false, and because every helper
            // checks this first, each later call then returns its empty value and retries table
            // creation.
            Logger.Trace("[BaseDataModel:Initialize]");

            try
            {
                if (this.DataModelInitiailized == false)
                {
                    if (oConn != null)
                    {
                        // The derived override decides which tables exist for this model on this
                        // connection.
                        CreateTablesResult oResult = await this.CreateTables(oConn);

                        if (oResult != null)
                        {
                            // The per-table results are only logged; the flag becomes true
                            // whenever the result object is non-null, whatever each table's
                            // outcome was.
                            foreach (KeyValuePair<Type, CreateTableResult> oPair in oResult.Results)
                            {
                                Logger.Trace("[BaseDataModel:Initialize] Result oPair.Key=" + (oPair.Key));
                                Logger.Trace("[BaseDataModel:Initialize] Result oPair.Value=" + (oPair.Value));
                            }

                            this.DataModelInitiailized = true;
                        }
                    }
                }

            }
            catch (Exception E)
            {
                Logger.Trace("[BaseDataModel:Initialize] EXCEPTION E=" + E.ToString());
            }

            Logger.Trace("[BaseDataModel:Initialize] DataModelInitiailized=" + this.DataModelInitiailized);

            // True means the tables were created on this call or on an earlier one.
            return this.DataModelInitiailized;
        }

        /// <summary>
        /// Destroy the model.
        /// </summary>
        /// <remarks>Only Virtual b/c of DB connection access</remarks>
        public virtual async Task<bool> Destroy()
		{
			// GetConnection runs outside any try here, so with no connection this throws rather
			// than returning false.
			return await this.Destroy(this.GetConnection());
		}

        /// <summary>
        /// Destroy the model.
        /// </summary>
        /// <remarks>Only Virtual b/c of DB connection access</remarks>
        public virtual async Task<bool> Destroy(SQLiteAsyncConnection oConn)
		{
			// With a null connection nothing is dropped, the flag is left as it is, and false is
			// returned.
			bool bSuccess = false;

            Logger.Trace("[BaseDataModel:Destroy]");

			if( oConn != null )
			{
				int iResult = await this.DropTables( oConn);

                Logger.Trace("[BaseDataModel:Destroy] iResult=" + iResult);

                // Only a DropTables result of exactly 1 counts as success: an override that
                // returns 0 or 2 makes this false, though the drop itself may have happened.
                bSuccess = (iResult == 1);

                // The flag is cleared whatever DropTables returned, so the next Initialize calls
                // CreateTables again.
                this.DataModelInitiailized = false;
            }

			Logger.Trace("[BaseDataModel:Destroy] bSuccess=" + bSuccess);

			return bSuccess;
		}

        #endregion core

        #region queries
        /// <summary>
        /// Generic Bulk Insert 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oItems"></param>
        public async Task<int> BulkInsert<T>(List<T> oItems)
        {
            // Uses the default BaseTable cast, the registered connection and a destroy before
            // inserting, so existing rows in the model's tables are replaced by the list.
            return await this.BulkInsert<T>(oItems, null, null, true);
        }
        /// <summary>
        /// Generic Bulk Insert 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oItems"></param>
        /// <param name="oItemConverter"></param>
        public async Task<int> BulkInsert<T>(List<T> oItems, Func<T, BaseTable> oItemConverter)
        {
            // Same as above, but with a caller-supplied converter that maps each item to the
            // BaseTable row to insert.
            return await this.BulkInsert<T>(oItems, oItemConverter, null, true);
        }

        /// <summary>
        /// Generic Bulk Insert. 
        /// NOTE: Optionally Does A Destroy & Create Before Insertion
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oItems"></param>
        /// <param name="oItemConverter"></param>
        public async Task<int> BulkInsert<T>(List<T> oItems, Func<T, BaseTable> oItemConverter, SQLiteAsyncConnection oConn, bool bDestroyBeforeInsert)
        {
            // The order of steps is destroy, then initialize, then insert. Initialize must follow
            // Destroy because Destroy clears the flag; without it the inserts would target dropped
            // tables. Returns the number of rows whose Insert reported 1.
            int iInsertCount = 0;

            int iInsertResult = 0;

            if (oConn == null)
            {
                // GetConnection is outside any try here, so a missing connection throws to the
                // caller.
                oConn = this.GetConnection();
            }

            // First destroy and re-init
            if (bDestroyBeforeInsert == true)
            {
                Logger.Trace("[BaseDataModel:BulkInsert] Destroy");

                // The destroy result is only logged; the insert goes ahead even when Destroy
                // reports false.
                bool bDestorySuccess = await this.Destroy(oConn);

                Logger.Trace("[BaseDataModel:BulkInsert] bDestorySuccess=" + bDestorySuccess);
            }

            // Without a destroy, this returns the existing flag after the first successful call
            // and creates nothing.
            bool bInitSuccess = await this.Initialize(oConn);

            if (bInitSuccess == true)
            {
                Logger.Trace("[BaseDataModel:BulkInsert] Initialized");

                if (oItems != null)
                {                   
                    if (oItemConverter == null)
                    {
                        Logger.Trace("[BaseDataModel:BulkInsert] Use Default Converter");

                        // The default converter casts with "as", so an item that is not a
                        // BaseTable is passed to Insert as null and counts only if Insert returns
                        // 1.
                        oItemConverter = (raw) => raw as BaseTable;
                    }

                    // All inserts share one transaction. An exception from Insert leaves the
                    // lambda, so the transaction is rolled back and the exception reaches the
                    // caller, because this method has no try.
                    await oConn.RunInTransactionAsync(
                        tran =>
                        {
                            Logger.Trace("[BaseDataModel:BulkInsert] Transaction Start");

                            DateTime dtStart = DateTime.Now;

                            foreach (T oItem in oItems)
                            {
                                // iInsertResult and iInsertCount are locals captured by the
                                // lambda, and the awaited call finishes before they are read. For
                                // example, 500 items that each return 1 give iInsertCount = 500.
                                iInsertResult = tran.Insert(oItemConverter(oItem));

                                if (iInsertResult == 1)
                                {
                                    iInsertCount++;
                                }
                            }

                            DateTime dtComplete = DateTime.Now;

                            // Elapsed time comes from the tick difference of two DateTime.Now
                            // readings, converted to milliseconds.
                            Logger.Trace("[BaseDataModel:BulkInsert] Transaction Complete. Elapsed=" + new TimeSpan(dtComplete.Ticks - dtStart.Ticks).TotalMilliseconds + "ms");
                        });                  
                }
            }

            Logger.Trace("[BaseDataModel:BulkInsert] iInsertCount=" + iInsertCount);

            // Returns 0 when initialization failed or the item list is null, as well as when no
            // insert reported 1.
            return iInsertCount;
        }

        /// <summary>
        /// Conveneince method.
        /// </summary>
        public async Task<List<T>> Query<T>(Expression<Func<T, bool>> oFilterExpression) where T : new()
        {
            // U is fixed to object with a null sort, which QueryCore skips, so the result comes
            // from the filter alone.
            return await this.Query<T, object>(oFilterExpression, null, true, null);
        }

        /// <summary>
        /// Conveneince method.
        /// </summary>
        public async Task<List<T>> Query<T>(Expression<Func<T, bool>> oFilterExpression, SQLiteAsyncConnection oConn) where T : new()
        {
            // Same as above on a caller-supplied connection; null falls back to GetConnection
            // inside QueryCore.
            return await this.Query<T, object>(oFilterExpression, null, true, oConn);
        }


        /// <summary>
        /// Same method wth single filter and single sort expression.
        /// </summary>
        public async Task<List<T>> Query<T, U>(Expression<Func<T, bool>> oFilterExpression, Expression<Func<T, U>> oSortExpression, bool bSortAscending = true) where T : new()
        {
            // A null connection here makes QueryCore resolve one itself.
            return await this.Query<T, U>(oFilterExpression, oSortExpression, bSortAscending, null);
        }

        /// <summary>
        /// Same as Query(2) except it allows passing of the connection
        /// </summary>
        public async Task<List<T>> Query<T, U>(Expression<Func<T, bool>> oFilterExpression, Expression<Func<T, U>> oSortExpression, bool bSortAscending, SQLiteAsyncConnection oConn) where T : new()
        {
            // Each single argument becomes a one-element list. A null filter or sort becomes a
            // list holding one null, which QueryCore skips.
            return await this.Query<T, U>(new List<Expression<Func<T, bool>>> { oFilterExpression }, new List<Expression<Func<T, U>>> { oSortExpression }, new List<bool> { bSortAscending }, oConn);
        }

        /// <summary>
        /// Flexible generic query method
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oConn"></param>
        /// <param name="oFilterExpressionList"></param>
        /// <param name="bList"></param>
        /// <param name="oSortExpression"></param>
        /// <param name="bSortAscending"></param>
        /// <returns></returns>
        public async Task<List<T>> Query<T, U>(List<Expression<Func<T, bool>>> oFilterExpressionList, List<Expression<Func<T, U>>> oSortExpressionList, List<bool> oSortAscendingList, SQLiteAsyncConnection oConn ) where T : new()
        {
            // Passing true asks QueryCore for every matching row instead of only the first.
            return await this.QueryCore<T, U>(oFilterExpressionList, oSortExpressionList, oSortAscendingList, oConn, true);
        }

        private async Task<List<T>> QueryCore<T, U>(List<Expression<Func<T, bool>>> oFilterExpressionList, List<Expression<Func<T, U>>> oSortExpressionList, List<bool> oSortAscendingList, SQLiteAsyncConnection oConn, bool bList) where T : new()
        {
            // Stays null when initialization fails or an exception is caught, so callers can tell
            // failure (null) from a query with no rows (empty list).
            List<T> oResult = null;

            bool bSuccess = false;

            Logger.Trace("[BaseDataModel:QueryCore]");

            try
            {
                Logger.Trace("[BaseDataModel:QueryCore] Get Connection");

                // The connection is resolved inside the try, so a missing connection makes this
                // method log and return null.
                if (oConn == null)
                {
                    oConn = this.GetConnection();
                }

                // Initialize runs before the table is queried so the table exists on first use; a
                // false result skips the query and returns null.
                if (await this.Initialize(oConn) == true)
                {
                    Logger.Trace("[BaseDataModel:QueryCore] Query...");

                    AsyncTableQuery<T> oQuery = oConn.Table<T>();

                    if (oFilterExpressionList != null)
                    {
                        foreach (Expression<Func<T, bool>> oFilterExpression in oFilterExpressionList)
                        {
                            if (oFilterExpression != null)
                            {
                                // Each Where call narrows the query further, so several filters
                                // combine as AND.
                                oQuery = oQuery.Where(oFilterExpression);
                            }
                        }
                    }

                    if (oSortExpressionList != null)
                    {
                        // Sorts are applied in list order, and each one takes its direction from
                        // the flag at the same index.
                        for(int iIndex = 0; iIndex < oSortExpressionList.Count; iIndex++)
                        {
                            Expression<Func<T, U>> oSortExpression = oSortExpressionList[iIndex];

                            if (oSortExpression != null)
                            {
                                bool bAscending = true;

                                try
                                {
                                    // A short or null flag list throws here, and the catch leaves
                                    // the sort ascending. For example, two sorts with one flag
                                    // give the second sort ascending.
                                    bAscending = oSortAscendingList[iIndex];
                                }
                                catch(Exception E)
                                {
                                    // Just use the default (Ascending) if there is no override in the sort ascendin list
                                }

                                if (bAscending == true)
                                {
                                    oQuery = oQuery.OrderBy(oSortExpression);
                                }
                                else
                                {
                                    oQuery = oQuery.OrderByDescending(oSortExpression);
                                }
                            }
                        }                      
                    }

                    // The QueryFirst path passes false, so only the first row is fetched.
                    if (bList == true)
                    {
                        oResult = await oQuery.ToListAsync();
                    }
                    else
                    {
                        // FirstOrDefaultAsync yields default(T) when nothing matches, and that
                        // value is still added below.
                        T oFirstResult = (await oQuery.FirstOrDefaultAsync());

                        List<T> oSingleResult = new List<T>();

                        // The list always has exactly one element on this path, even when that
                        // element is default(T), so QueryFirst's Count > 0 check passes and it
                        // returns that default.
                        oSingleResult.Add(oFirstResult);

                        oResult = oSingleResult;
                    }

                    Logger.Trace("[BaseDataModel:QueryCore] ...Queried");

                    bSuccess = true;
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[BaseDataModel:QueryCore] EXCEPTION E=" + E.ToString());
            }

            Logger.Trace("[BaseDataModel:QueryCore] bSuccess=" + bSuccess);

            // Null on failure, an empty list when nothing matched, and otherwise the matching
            // rows.
            return oResult;
        }

        /// <summary>
        /// Convenience method.
        /// </summary>
        public async Task<T> QueryFirst<T>(Expression<Func<T, bool>> oFilterExpression) where T : new()
        {
            // U is fixed to object with a null sort, so only the filter decides which row comes
            // first.
            return await this.QueryFirst<T, object>(oFilterExpression, null, true, null);
        }

        /// <summary>
        /// Convenience method.
        /// </summary>
        public async Task<T> QueryFirst<T>(Expression<Func<T, bool>> oFilterExpression, SQLiteAsyncConnection oConn) where T : new()
        {
            // Same as above on a caller-supplied connection, or on GetConnection when that is
            // null.
            return await this.QueryFirst<T, object>(oFilterExpression, null, true, oConn);
        }

        /// <summary>
        /// Convenience method.
        /// </summary>
        public async Task<T> QueryFirst<T, U>(Expression<Func<T, bool>> oFilterExpression, Expression<Func<T, U>> oSortExpression, bool bSortAscending = true) where T : new()
        {
            // With no connection given, QueryCore resolves one.
            return await this.QueryFirst<T, U>(oFilterExpression, oSortExpression, bSortAscending, null);
        }

        /// <summary>
        /// Convenience method.
        /// </summary>
        public async Task<T> QueryFirst<T, U>(Expression<Func<T, bool>> oFilterExpression, Expression<Func<T, U>> oSortExpression, bool bSortAscending, SQLiteAsyncConnection oConn) where T : new()
        {
            // Each argument is wrapped in a one-element list; nulls inside those lists are skipped
            // by QueryCore.
            return await this.QueryFirst<T, U>(new List<Expression<Func<T, bool>>> { oFilterExpression }, new List<Expression<Func<T, U>>> { oSortExpression }, new List<bool> { bSortAscending }, oConn);
        }


        /// <summary>
        /// Gets at most one row through QueryCore with bList false. It returns default(T) both when
        /// nothing matches and when the query failed, so the two cases look the same to the caller.
        /// </summary>
        public async Task<T> QueryFirst<T, U>(List<Expression<Func<T, bool>>> oFilterExpressionList, List<Expression<Func<T, U>>> oSortExpressionList, List<bool> oSortAscendingList, SQLiteAsyncConnection oConn) where T : new()
        {
            T oResult = default(T);

            Logger.Trace("[BaseDataModel:QueryFirst]");

            List<T> oIntermediateResult = await this.QueryCore<T, U>(oFilterExpressionList, oSortExpressionList, oSortAscendingList, oConn, false);

            // A null intermediate result means QueryCore failed; default(T) is returned then.
            if ((oIntermediateResult != null) && (oIntermediateResult.Count > 0))
            {
                oResult = oIntermediateResult[0];
            }

            Logger.Trace("[BaseDataModel:QueryFirst] Complete");

            return oResult;
        }

        /// <summary>
        /// Convenience method to query count. We need a table type to use all the expression query stuff.
        /// </summary>
        public async Task<int> QueryCount<T>(Expression<Func<T, bool>> oFilterExpression) where T : BaseTable, new()
        {
            // The filter is wrapped in a one-element list; a null filter is skipped, so the whole
            // table is counted.
            return await this.QueryCountCore<T>(new List<Expression<Func<T, bool>>> { oFilterExpression });
        }

        /// <summary>
        /// Query count
        /// </summary>
        public async Task<int> QueryCount<T>(List<Expression<Func<T, bool>>> oFilterExpressionList) where T : BaseTable, new()
        {
            // Filters in the list combine as AND; a null list counts every row.
            return await this.QueryCountCore<T>(oFilterExpressionList);
        }

        /// <summary>
        /// Query count core implementation
        /// </summary>
        private async Task<int> QueryCountCore<T>(List<Expression<Func<T, bool>>> oFilterExpressionList, SQLiteAsyncConnection oConn=null) where T : BaseTable, new()
        {
            // Stays 0 on a missing connection, a failed initialization or an exception, so failure
            // returns the same value as a table with no matching rows. The public overloads never
            // pass a connection, so GetConnection is always used.
            int iResult = 0;

            Logger.Trace("[BaseDataModel:QueryCountCore]");

            try
            {
                if (oConn == null)
                {
                    oConn = this.GetConnection();
                }

                if (await this.Initialize(oConn) == true)
                {
                    Logger.Trace("[BaseDataModel:QueryCountCore] Initialized");

                    AsyncTableQuery<T> oQuery = oConn.Table<T>();

                    if (oFilterExpressionList != null)
                    {
                        foreach (Expression<Func<T, bool>> oFilterExpression in oFilterExpressionList)
                        {
                            if (oFilterExpression != null)
                            {
                                // Successive Where calls narrow the count the same way QueryCore
                                // narrows a query.
                                oQuery = oQuery.Where(oFilterExpression);
                            }
                        }
                    }

                    // The count is done by the database instead of by loading rows.
                    iResult = await oQuery.CountAsync();
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[BaseDataModel:QueryCountCore] EXCEPTION E=" + E.ToString());
            }

            Logger.Trace("[BaseDataModel:QueryCountCore] iResult=" + iResult);

            return iResult;
        }

        /// <summary>
        /// Convenience method.
        /// </summary>
        public async Task<bool> Insert<T>(T oInsert) where T : new()
        {
            // With no delete expressions this inserts the one record without removing any rows.
            return await this.InsertCore<T>( new List<T>() { oInsert }, null);
        }

        /// <summary>
        /// Insert with specified delete match expression. (I.e. Before insert, everythign matching oDeleteExpression is destroyed)
        /// </summary>
        public async Task<bool> Insert<T>(T oInsert, Expression<Func<T, bool>> oDeleteExpression) where T : new()
        {
            // The delete expression runs first in the same transaction, so the old matching rows
            // and the new record commit together. This gives replace-by-match behaviour.
            return await this.InsertCore<T>(new List<T>() { oInsert }, new List<Expression<Func<T, bool>>> { oDeleteExpression });
        }

        /// <summary>
        /// Insert with specified delete match expression. (I.e. Before insert, everythign matching oDeleteExpression is destroyed)
        /// </summary>
        public async Task<bool> Insert<T>(List<T> oInsertList, Expression<Func<T, bool>> oDeleteExpression) where T : new()
        {
            // All rows matching the expression are deleted, then each list item is inserted, in
            // one transaction.
            return await this.InsertCore<T>(oInsertList, new List<Expression<Func<T, bool>>> { oDeleteExpression });
        }

        /// <summary>
        /// Insert core implementation.
        /// </summary>
        private async Task<bool> InsertCore<T>(List<T> oInsertList, List<Expression<Func<T, bool>>> oDeleteExpressionList, SQLiteAsyncConnection oConn=null) where T : new()
        {
            // Deletes, then inserts, inside one transaction. Returns true only when every item was
            // inserted, and it catches exceptions so a failure comes back as false.
            int iResult = 0;

            int iDeleteActualCount = 0;

            int iInsertExpectedCount = 0;

            int iInsertActualCount = 0;

            bool bSuccess = false;

            Logger.Trace("[BaseDataModel:InsertCore]");

            try
            {
                if (oConn == null)
                {
                    oConn = this.GetConnection();
                }

                if (await this.Initialize(oConn) == true)
                {
                    Logger.Trace("[BaseDataModel:InsertCore] Initialized");

                    await oConn.RunInTransactionAsync(
                        oTran =>
                        {
                            Logger.Trace("[BaseDataModel:InsertCore] Transaction Start");

                            DateTime dtStart = DateTime.Now;

                            // DeleteWithinTransaction catches its own exceptions, so a failing
                            // delete stops further deletes but not the inserts that follow.
                            iDeleteActualCount = this.DeleteWithinTransaction<T>(oTran, oDeleteExpressionList);

                            Logger.Trace("[BaseDataModel:InsertCore] Deletes complete. iDeleteActualCount=" + iDeleteActualCount);

                            if ((oInsertList != null) && (oInsertList.Count > 0))
                            {
                                // The expected count includes null entries, which are skipped
                                // below. For example, the list [a, null] expects 2 and can insert
                                // at most 1, so the call returns false.
                                iInsertExpectedCount = oInsertList.Count;

                                Logger.Trace("[BaseDataModel:InsertCore] Prepare to insert. iInsertExpectedCount=" + iInsertExpectedCount);

                                foreach (T oInsert in oInsertList)
                                {
                                    if (oInsert != null)
                                    {
                                        Logger.Trace("[BaseDataModel:InsertCore] Insert record");

                                        // An exception from Insert leaves the lambda, which rolls
                                        // back the deletes too; the catch below then logs it and
                                        // the call returns false.
                                        iResult = oTran.Insert(oInsert);

                                        if (iResult == 1)
                                        {
                                            iInsertActualCount++;
                                        }
                                    }
                                }
                            }

                            DateTime dtComplete = DateTime.Now;

                            Logger.Trace("[BaseDataModel:InsertCore] Transaction Complete. Elapsed=" + new TimeSpan(dtComplete.Ticks - dtStart.Ticks).TotalMilliseconds + "ms");
                        });

                    // Checked only once the model is initialized: a delete-only call reports
                    // success, an uninitialized model failure. Inserting 3 records of which 2
                    // report 1 gives 2 != 3 and false, though the transaction has already
                    // committed those 2.
                    bSuccess = (iInsertActualCount == iInsertExpectedCount);
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[BaseDataModel:InsertCore] EXCEPTION E=" + E.ToString());
            }

            Logger.Trace("[BaseDataModel:InsertCore] iDeleteActualCount=" + iDeleteActualCount);
            Logger.Trace("[BaseDataModel:InsertCore] iInsertActualAcount=" + iInsertActualCount);
            Logger.Trace("[BaseDataModel:InsertCore] iInsertExpectedCount=" + iInsertExpectedCount);
            Logger.Trace("[BaseDataModel:InsertCore] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// Convenience method.
        /// </summary>
        public async Task<bool> Update<T>(Expression<Func<T, bool>> oMatchExpression, Action<T> oUpdateAction) where T : new()
        {
            // Uses the registered connection; the match should identify the record to change, and
            // the action changes it in place.
            return await this.UpdateCore(oMatchExpression, oUpdateAction);
        }


        /// <summary>
        /// Update core implementation.
        /// NOTE: Also look at "Replace" method in our Sqlite-Net fork. I used this initially but
        /// it didn't work for me. It required calls to Get and Delete and Insert that appeared to not work.
        /// </summary>
        private async Task<bool> UpdateCore<T>(Expression<Func<T, bool>> oMatchExpression, Action<T> oUpdateAction, SQLiteAsyncConnection oConn=null) where T : new()
        {
            // Loads one record that matches, lets the action change it, then writes the whole
            // record back with Update. The whole read-change-write happens inside one transaction.
            // Returns true when the write reported 1 row, or when there was nothing to do.
            int iResult = 0;

            int iUpdateActualCount = 0;

            int iUpdateExpectedCount = 0;

            bool bSuccess = false;

            Logger.Trace("[BaseDataModel:UpdateCore]");

            try
            {
                if (oConn == null)
                {
                    oConn = this.GetConnection();
                }

                if (await this.Initialize(oConn) == true)
                {
                    Logger.Trace("[BaseDataModel:UpdateCore] Initialized");

                    // With either argument null, no transaction runs and both counts stay 0.
                    if (oMatchExpression != null && oUpdateAction != null)
                    {
                        iUpdateExpectedCount = 1;

                        await oConn.RunInTransactionAsync(
                            oTran =>
                            {
                                Logger.Trace("[BaseDataModel:UpdateCore] Transaction Start");

                                DateTime dtStart = DateTime.Now;

                                T oCurrent = default(T);

                                try
                                {
                                    // Get returns a single record, so at most one row is updated
                                    // even when several rows match.
                                    oCurrent = oTran.Get<T>(oMatchExpression);
                                }
                                catch (InvalidOperationException oIOException)
                                {
                                    // Do nothing. If no record to update, Get will except but thi is ok
                                    oCurrent = default(T);
                                }

                                if (oCurrent != null)
                                {
                                    // The action changes the loaded object in memory; nothing is
                                    // saved until Update writes it back.
                                    oUpdateAction(oCurrent);

                                    // Update writes the changed object back; a result of 1 means
                                    // one row changed.
                                    iResult = oTran.Update(oCurrent);

                                    if (iResult == 1)
                                    {
                                        iUpdateActualCount++;
                                    }
                                }
                                else
                                {
                                    Logger.Trace("[BaseDataModel:UpdateCore] WARNING - No match found");
                                }

                                DateTime dtComplete = DateTime.Now;

                                Logger.Trace("[BaseDataModel:UpdateCore] Transaction Complete. Elapsed=" + new TimeSpan(dtComplete.Ticks - dtStart.Ticks).TotalMilliseconds + "ms");
                            });
                    }

                    // Expected is 1 only when both the match expression and the action are given;
                    // with either one null both counts stay 0 and the call reports true without
                    // touching the database. An uninitialized model reports false.
                    bSuccess = (iUpdateActualCount == iUpdateExpectedCount);
                }
            }
            catch( Exception E )
            {
                Logger.Trace("[BaseDataModel:UpdateCore] EXCEPTION E=" + E.ToString());
            }

            Logger.Trace("[BaseDataModel:UpdateCore] iUpdateActualCount=" + iUpdateActualCount);
            Logger.Trace("[BaseDataModel:UpdateCore] iUpdateExpectedCount=" + iUpdateExpectedCount);
            Logger.Trace("[BaseDataModel:UpdateCore] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// Convenience method
        /// </summary>
        public async Task<bool> Delete<T>(Expression<Func<T, bool>> oDeleteExpression) where T : new()
        {
            // The expression is wrapped in a one-element list; a null expression deletes nothing,
            // so the call returns false.
            return await this.Delete<T>(new List<Expression<Func<T, bool>>> { oDeleteExpression });
        }

        /// <summary>
        /// Convenience method.
        /// </summary>
        public async Task<bool> Delete<T>(List<Expression<Func<T, bool>>> oDeleteExpressionList) where T : new()
        {
            // Rows matching any expression in the list are deleted, one expression after another.
            return await this.DeleteCore<T>(oDeleteExpressionList);
        }

        /// <summary>
        /// Delete core implementation.
        /// </summary>
        private async Task<bool> DeleteCore<T>(List<Expression<Func<T, bool>>> oDeleteExpressionList, SQLiteAsyncConnection oConn=null) where T : new()
        {
            // Unlike Insert and Update, success here means at least one row was deleted. A filter
            // that matches nothing returns false even though nothing failed.
            int iDeleteActualCount = 0;

            bool bSuccess = false;

            Logger.Trace("[BaseDataModel:DeleteCore]");

            try
            {
                if (oConn == null)
                {
                    oConn = this.GetConnection();
                }

                if (await this.Initialize(oConn) == true)
                {
                    Logger.Trace("[BaseDataModel:DeleteCore] Initialized");

                    await oConn.RunInTransactionAsync(
                        oTran =>
                        {
                            Logger.Trace("[BaseDataModel:DeleteCore] Transaction Start");

                            DateTime dtStart = DateTime.Now;

                            // The count comes back through a captured local that is read after the
                            // awaited transaction finishes.
                            iDeleteActualCount = this.DeleteWithinTransaction<T>(oTran, oDeleteExpressionList);

                            Logger.Trace("[BaseDataModel:DeleteCore] Deletes complete. iDeleteActualCount=" + iDeleteActualCount);

                            DateTime dtComplete = DateTime.Now;

                            Logger.Trace("[BaseDataModel:DeleteCore] Transaction Complete. Elapsed=" + new TimeSpan(dtComplete.Ticks - dtStart.Ticks).TotalMilliseconds + "ms");
                        });
                }

                // This line sits outside the initialization check, so a failed Initialize also
                // gives false, since the count is still 0.
                bSuccess = (iDeleteActualCount > 0);                   
            }
            catch (Exception E)
            {
                Logger.Trace("[BaseDataModel:DeleteCore] EXCEPTION E=" + E.ToString());
            }

            Logger.Trace("[BaseDataModel:DeleteCore] iDeleteActualCount=" + iDeleteActualCount);
            Logger.Trace("[BaseDataModel:DeleteCore] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// Runs on the synchronous connection passed in by RunInTransactionAsync, so it must be
        /// called from inside that transaction's lambda. For each non-null expression it queries
        /// the matching records and deletes each one, and it returns how many deletes reported 1.
        /// The expected count is only logged.
        /// </summary>
        private int DeleteWithinTransaction<T>(SQLiteConnection oTran, List<Expression<Func<T, bool>>> oDeleteExpressionList) where T : new()
        {
            int iResult = 0;

            int iDeleteExpectedCount = 0;

            int iDeleteActualCount = 0;

            Logger.Trace("[BaseDataModel:DeleteWithinTransaction]");

            try
            {
                // A null or empty list deletes nothing and returns 0; InsertCore passes null for
                // its plain single-record insert.
                if ((oDeleteExpressionList != null) && (oDeleteExpressionList.Count > 0))
                {
                    foreach (Expression<Func<T, bool>> oDeleteExpression in oDeleteExpressionList)
                    {
                        if (oDeleteExpression != null)
                        {
                            TableQuery<T> oDeleteQuery = oTran.Table<T>().Where(oDeleteExpression);

                            if (oDeleteQuery != null)
                            {
                                // Expressions run in list order, so a row matched by two
                                // expressions is deleted by the first and is not found by the
                                // second. It is therefore counted once.
                                foreach (T oDelete in oDeleteQuery)
                                {
                                    iDeleteExpectedCount++;

                                    if (oDelete != null)
                                    {
                                        Logger.Trace("[BaseDataModel:DeleteWithinTransaction] Delete record");

                                        // Each record is deleted as an object, not by re-running
                                        // the expression as a single bulk statement.
                                        iResult = oTran.Delete(oDelete);

                                        if (iResult == 1)
                                        {
                                            iDeleteActualCount++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception E)
            {
                // An exception is caught here, not passed on, so the enclosing transaction still
                // commits the deletes made before it, and the count so far is returned.
                Logger.Trace("[BaseDataModel:DeleteWithinTransaction] EXCEPTION E=" + E.ToString());
            }

            Logger.Trace("[BaseDataModel:DeleteWithinTransaction] iDeleteExpectedCount=" + iDeleteExpectedCount);
            Logger.Trace("[BaseDataModel:DeleteWithinTransaction] iDeleteActualCount=" + iDeleteActualCount);

            return iDeleteActualCount;
        }

        #endregion queries 

        #region overrides
        /// <summary>
        /// Returns the text that StringUtilities.GetProperties builds for this instance, which is
        /// used in log output that concatenates a model.
        /// </summary>
        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
        #endregion overrides
    }
}
