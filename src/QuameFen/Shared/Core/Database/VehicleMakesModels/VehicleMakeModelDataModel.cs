/*
 * Keeps the vehicle make and model list in one SQLite table. The overrides create and drop that
 * table on the connection they are given, and Populate fills it from the service's data objects.
 * Two queries read it back: QueryMakes gives the distinct makes and QueryModels gives the models
 * of one make. Both queries turn a null result into an empty list, so callers can bind the result
 * without checking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using SQLite;

using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.Database.Common;
using QuameFen.Shared.Core.WebServices.LotManager.ListVehicleMakesAndModels;

namespace QuameFen.Shared.Core.Database.VehicleMakesModels
{
    /// <summary>
    /// Local store of the vehicle makes and models the login loads; the make and model spinners
    /// read it.
    /// </summary>
    public class VehicleMakeModelDataModel : RangerDataModel
    {
        public VehicleMakeModelDataModel() : base()
        {
            Logger.Trace("[VehicleMakeModelDataModel:VehicleMakeModelDataModel]");
        }

        /// <summary>
        /// Only the VehicleMakeModel table belongs to this model.
        /// </summary>
        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            Logger.Trace("[VehicleMakeModelDataModel:CreateTables]");

            return await oConn.CreateTablesAsync(CreateFlags.None, typeof(VehicleMakeModel));
        }

        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            Logger.Trace("[VehicleMakeModelDataModel:DropTables]");

            int iResult1 = await oConn.DropTableAsync<VehicleMakeModel>();
            Logger.Trace("[VehicleMakeModelDataModel:DropTables] iResult1=" + iResult1);
            return iResult1;
        }

        /// <summary>
        /// Replaces the stored pairs with oMakesAndModels. True when every pair is stored; a null
        /// list stores nothing and gives true.
        /// </summary>
        public async Task<bool> Populate(List<MakeAndModelDataObject> oMakesAndModels)
        {
            // Both counts start at 0, so a null list compares 0 with 0 and reports success.
            int iInserted = 0;
            int iExpected = 0;

            Logger.Trace("[VehicleMakeModelDataModel:Populate]");

            if (oMakesAndModels != null)
            {
                iExpected = oMakesAndModels.Count;
                try
                {
                    // Each data object becomes a new row with only Make and Model set. The key is
                    // left for AutoIncrement to assign.
                    iInserted = await BulkInsert(oMakesAndModels, o => new VehicleMakeModel { Make = o.Make, Model = o.Model });
                }
                catch (Exception E1)
                {
                    // The exception is logged and not rethrown, so iInserted stays 0. For example,
                    // 120 expected pairs give 0 != 120 and return false, while an empty list still
                    // returns true.
                    Logger.Trace("[VehicleMakeModelDataModel:Populate] EXCEPTION E1=" + E1);
                }
            }

            // A partial insert, such as 118 of 120, also counts as failure.
            bool bSuccess = (iInserted == iExpected);

            Logger.Trace("[VehicleMakeModelDataModel:Populate] iInserted=" + iInserted);
            Logger.Trace("[VehicleMakeModelDataModel:Populate] iExpected=" + iExpected);
            Logger.Trace("[VehicleMakeModelDataModel:Populate] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// One row per make, ordered by make. Never null.
        /// </summary>
        public async Task<List<VehicleMakeModel>> QueryMakes()
        {
            Logger.Trace("[VehicleMakeModelDataModel:QueryMakes]");

            // A null filter reads every row, sorted by Make.
            List<VehicleMakeModel> oResult = await Query<VehicleMakeModel, string>(null, s => s.Make, true);
            if (oResult == null)
            {
                oResult = new List<VehicleMakeModel>();
            }

            // GroupBy keeps groups in the order their makes first appear, so the sort by make
            // survives. For example, Ford/F150, Ford/Focus and Honda/Civic give the Ford/F150 and
            // Honda/Civic rows. Only Make is meaningful in the result, since Model is whichever
            // row came first.
            oResult = oResult.GroupBy(m => m.Make).Select(g => g.First()).ToList();

            Logger.Trace("[VehicleMakeModelDataModel:QueryMakes] oResult.Count=" + oResult.Count);
            return oResult;
        }

        /// <summary>
        /// The models of sMake, ordered by model. Never null.
        /// </summary>
        public async Task<List<VehicleMakeModel>> QueryModels(string sMake)
        {
            Logger.Trace("[VehicleMakeModelDataModel:QueryModels] sMake=" + sMake);

            // This is an exact match on Make, sorted by Model.
            List<VehicleMakeModel> oResult = await Query<VehicleMakeModel, string>(f => f.Make == sMake, s => s.Model, true);
            if (oResult == null)
            {
                oResult = new List<VehicleMakeModel>();
            }

            Logger.Trace("[VehicleMakeModelDataModel:QueryModels] oResult.Count=" + oResult.Count);
            return oResult;
        }
    }
}
