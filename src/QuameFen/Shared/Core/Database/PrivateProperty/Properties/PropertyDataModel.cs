/*
 * Reads and writes Property, Lot and Space records in SQLite through the base data model's
 * helpers. The two overrides create all three tables together and drop them one by one. Populate
 * converts caller-supplied property and lot lists into rows and bulk-inserts them, reporting
 * success by comparing counts. The query methods filter by an optional ID, or by a required lot
 * key, and sort lists by Name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;
using QuameFen.Shared.Core.Database.Common;

using BririDex.Shared.Core.Diagnostics;
using System.Diagnostics;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Properties
{
    public class PropertyDataModel : RangerDataModel
    {
        public PropertyDataModel() : base()
        {
			Logger.Trace("[PropertyDataModel:PropertyDataModel]");
        }

        /// <summary>
        /// One generic call creates all three tables, and the returned result covers each of them.
        /// </summary>
        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
			Logger.Trace("[PropertyDataModel:CreateTables]");
			CreateTablesResult oResults = await oConn.CreateTablesAsync<Property, Lot, Space>(CreateFlags.None);
			return oResults;
        }

		protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
		{
			Logger.Trace("[PropertyDataModel:DropTables]");

			// The tables are dropped in the order Property, Lot, Space; only the Property count is
			// returned, and the other two go only to the trace log.
			int iResult1 = await oConn.DropTableAsync<Property>();
			int iResult2 = await oConn.DropTableAsync<Lot>();
			int iResult3 = await oConn.DropTableAsync<Space>();

			Logger.Trace("[PropertyDataModel:DropTables] iResult1=" + iResult1);
			Logger.Trace("[PropertyDataModel:DropTables] iResult2=" + iResult2);
			Logger.Trace("[PropertyDataModel:DropTables] iResult3=" + iResult3);

			Logger.Trace("[PropertyDataModel:DropTables] FINAL iResult1=" + iResult1);

			return iResult1;
		}

		/// <summary>
		/// Each list is optional and is paired with a converter that maps its items to rows. Insert
		/// exceptions are caught and logged rather than rethrown, so a failed batch shows up only
		/// as a false result. Spaces are not populated here.
		/// </summary>
		public async Task<bool> Populate <T1, T2> (List<T1> oProperties, Func<T1, Property> oPropertyConverter, List<T2> oLots, Func<T2, Lot> oLotConverter)
        {
			Logger.Trace("[PropertyDataModel:Populate]");

            int iInserted = 0;
            int iExpected = 0;

            // A null list adds nothing to either the expected or the inserted count.
            if (oProperties != null)
            {
                iExpected = iExpected + oProperties.Count;
                try
                {
                    // If this insert throws, iInserted keeps its earlier value while iExpected
                    // already includes this list, so the final comparison fails.
                    int iResult = await BulkInsert(oProperties, oPropertyConverter);
                    iInserted= iInserted + iResult;
                }
                catch (Exception e)
                {
					Logger.Trace("[PropertyDataModel:Populate] EXCEPTION E1=" + e);
                }
            }

            if (oLots != null)
            {
                iExpected = iExpected + oLots.Count;
                try
                {
                    // The lot insert passes two extra arguments to BulkInsert that the property
                    // insert leaves at their defaults.
                    int iResult = await BulkInsert(oLots, oLotConverter, null, false);
                    iInserted= iInserted + iResult;
                }
                catch (Exception e)
                {
					Logger.Trace("[PropertyDataModel:Populate] EXCEPTION E2=" + e);
                }
            }

            // Example: with 3 properties and 5 lots, 8 rows are expected; if the lot insert
            // throws, iInserted is 3 and the result is false. With both lists null, 0 equals 0 and
            // the result is true.
            bool bSuccess = (iInserted == iExpected);

			Logger.Trace("[PropertyDataModel:Populate] iInserted=" + iInserted);
			Logger.Trace("[PropertyDataModel:Populate] iExpected=" + iExpected);
			Logger.Trace("[PropertyDataModel:Populate] bSuccess=" + bSuccess);

			return bSuccess;
        }

		/// <summary>
		/// Query the Properties
		/// The results are ordered by Name
		/// </summary>
		/// <param name="PropertyID">Property ID (optional)</param>
		/// <returns>Returns the List of Data Result</returns>
		public async Task<List<Property>> QueryProperties(int? PropertyID = null)
		{
			List<Property> oResults = null;

			Logger.Trace("[PropertyDataModel:QueryProperties]");

			List<Property> oQueryResult = null;

			if (PropertyID != null)
			{
				// The int ID is widened to long to match the column type in the filter; the true
				// flag is passed along with the Name sort key.
				oQueryResult = await Query<Property, string>(f => f.PropertyID == (long)PropertyID.Value, s => s.Name, true);
			}
			else
			{
				// A null filter asks for every property row.
				oQueryResult = await Query<Property, string>(null, s => s.Name, true);
			}

			// A null query result becomes an empty list, so callers of this method never receive
			// null.
			if (oQueryResult != null)
			{
				Logger.Trace("[PropertyDataModel:QueryProperties] oQueryResult.Count=" + oQueryResult.Count);
				oResults = oQueryResult;
			}
			else
			{
				oResults = new List<Property>();
			}

			Logger.Trace("[PropertyDataModel:QueryProperties] Complete");

			return oResults;
		}

		/// <summary>
		/// Query the Lots
		/// The results are ordered by Name
		/// </summary>
		/// <param name="LotID">LotID (optional)</param>
		/// <returns>Returns the List of Data Result</returns>
		public async Task<List<Lot>> QueryLots(int? LotID = null)
		{
			List<Lot> oResults = null;

			Logger.Trace("[PropertyDataModel:QueryLots]");

			List<Lot> oQueryResult = null;

			if (LotID != null)
			{
				// Same filter-or-all pattern as QueryProperties, matching on LotID.
				oQueryResult = await Query<Lot, string>(f => f.LotID == (long)LotID.Value, s => s.Name, true);
			}
			else
			{
				oQueryResult = await Query<Lot, string>(null, s => s.Name, true);
			}

			if (oQueryResult != null)
			{
				Logger.Trace("[PropertyDataModel:QueryLots] oQueryResult.Count=" + oQueryResult.Count);
				oResults = oQueryResult;
			}
			else
			{
				// As in QueryProperties, a missing result is replaced by an empty list.
				oResults = new List<Lot>();
			}

			Logger.Trace("[PropertyDataModel:QueryLots] Complete");

			return oResults;
		}

		/// <summary>
		/// Query a specfific LOT by Company Lot ID
		/// </summary>
		/// <param name="lCompanyLotID">Company lot ID (required)</param>
		/// <returns>Returns the first Lot found</returns>
		public async Task<Lot> QueryLot(long lCompanyLotID)
		{
			Lot oResult = null;

			Logger.Trace("[PropertyDataModel:QueryLot] lCompanyLotID=" + lCompanyLotID);

			// Matches on CompanyLotID rather than LotID; when nothing matches, oResult stays null
			// and null is returned.
			Lot oLot = await QueryFirst<Lot>(f => f.CompanyLotID == lCompanyLotID);
			if (oLot != null)
			{
				Logger.Trace("[PropertyDataModel:QueryLot] Found");
				oResult = oLot;
			}

			Logger.Trace("[PropertyDataModel:QueryLot] Complete");

			return oResult;
		}

		/// <summary>
		/// Query a specfific LOT by Lot ID
		/// WARNING - This method is rarely used.  Try QueryLot() instead.
		/// </summary>
		/// <param name="lLotID">Lot ID</param>
		/// <returns>Returns the first Lot found</returns>
		public async Task<Lot> QueryLotByLotID(long lLotID)
		{
			Lot oResult = null;

			Logger.Trace("[PropertyDataModel:QueryLotByLotID] WARNING - This method is rarely used.  Try QueryLot() instead.");

			// Same lookup as QueryLot, but keyed on LotID; null is returned when no row matches.
			Lot oLot = await QueryFirst<Lot>(f => f.LotID == lLotID);
			if (oLot != null)
			{
				Logger.Trace("[PropertyDataModel:QueryLotByLotID] Found");
				oResult = oLot;
			}

			Logger.Trace("[PropertyDataModel:QueryLotByLotID] Complete");

			return oResult;
		}

		/// <summary>
		/// Query the Spaces
		/// The results are ordered by Name
		/// </summary>
		/// <param name="SpaceID">Space ID (optional)</param>
		/// <returns>Returns the List of Data Result</returns>
		public async Task<List<Space>> QuerySpaces(int? SpaceID = null)
		{
			List<Space> oResults = null;

			Logger.Trace("[PropertyDataModel:QuerySpaces]");

			List<Space> oQueryResult = null;

			if (SpaceID != null)
			{
				// When SpaceID is given, its value is compared against each space's SpaceID column.
				oQueryResult = await Query<Space, string>(f => f.SpaceID == (long)SpaceID.Value, s => s.Name, true);
			}
			else
			{
				// Without an ID every space row is returned, still sorted by Name.
				oQueryResult = await Query<Space, string>(null, s => s.Name, true);
			}

			if (oQueryResult != null)
			{
				Logger.Trace("[PropertyDataModel:QuerySpaces] oQueryResult.Count=" + oQueryResult.Count);
				oResults = oQueryResult;
			}
			else
			{
				// An empty list stands in for a null query result.
				oResults = new List<Space>();
			}

			Logger.Trace("[PropertyDataModel:QuerySpaces] Complete");

			return oResults;
		}
	}
}
