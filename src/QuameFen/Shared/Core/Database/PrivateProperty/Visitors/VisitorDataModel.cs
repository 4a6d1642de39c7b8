/*
 * Stores and reads Visitor rows through the generic helpers of the RangerDataModel base class.
 * Each query, insert, update and delete builds a LINQ expression tree by hand, matching a Visitor
 * parameter against a constant or against a property of a passed-in Visitor, and hands it to a
 * base helper. The overloads taking a Visitor object read its VisitorID and forward to the
 * ID-based overloads, so each ID filter is built in one place. A null Visitor argument returns
 * false without any database call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Threading.Tasks;
using System.Linq.Expressions;

using SQLite;

using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.Database.Common;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Visitors
{
    public class VisitorDataModel : RangerDataModel
    {
        public VisitorDataModel() : base()
        {
            Logger.Trace("[VisitorDataModel:VisitorDataModel]");
        }


        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            Logger.Trace("[VisitorDataModel:CreateTables]");

            // Only the Visitor type is registered here, so this model owns just that one table.
            return await oConn.CreateTablesAsync(CreateFlags.None, typeof(Visitor));
        }

        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            Logger.Trace("[VisitorDataModel:DropTables]");

            // The count reported by sqlite-net is passed back unchanged to the caller.
            int iResult1 = await oConn.DropTableAsync<Visitor>();
            Logger.Trace("[VisitorDataModel:DropTables] iResult1=" + iResult1);
            Logger.Trace("[VisitorDataModel:DropTables] FINAL iResult1=" + iResult1);
            return iResult1;
        }

        #region QUERIES

        public async Task<Visitor> QueryVisitorByVisitorID(Int64 lVisitorID)
        {
            ParameterExpression oParam = Expression.Parameter(typeof(Visitor), "f");
            Visitor oResult = null;

            Logger.Trace("[VisitorDataModel:QueryVisitorByVisitorID] lVisitorID=" + lVisitorID);

            // Builds f => f.VisitorID == lVisitorID from the getter found by reflection. If the
            // property is renamed, GetMethod returns null and Expression.Property throws.
            // Expression.Equal also throws unless VisitorID is Int64, because the constant is
            // Int64.
            oResult = await QueryFirst(Expression.Lambda<Func<Visitor, bool>>(Expression.Equal(Expression.Property(oParam, typeof(Visitor).GetMethod("get_VisitorID")), Expression.Constant(lVisitorID)),
                                             new ParameterExpression[] { oParam }));

            if (oResult != null)
            {
                Logger.Trace("[VisitorDataModel:QueryVisitorByVisitorID] Found");
            }
            else
            {
                Logger.Trace("[VisitorDataModel:QueryVisitorByVisitorID] Not Found");
            }

            Logger.Trace("[VisitorDataModel:QueryVisitorByVisitorID] Complete");
            return oResult;
        }

        public async Task<List<Visitor>> QueryVisitorsByLot(Int64 lCompanyLotID)
        {
            ParameterExpression oParam = Expression.Parameter(typeof(Visitor), "f");
            // The ordering lambda needs a parameter of its own, because a ParameterExpression
            // belongs to the lambda it is declared in.
            ParameterExpression oParam2 = Expression.Parameter(typeof(Visitor), "s");
            List<Visitor> oResult = null;


            Logger.Trace("[VisitorDataModel:QueryVisitorsByLot] lCompanyLotID=" + lCompanyLotID);

            // The filter keeps rows whose CompanyLotID equals lCompanyLotID, and the second lambda
            // supplies CreatedDate as the ordering key. That key lambda is typed Func<Visitor,
            // DateTime>, so CreatedDate must be a DateTime.
            oResult = await Query(Expression.Lambda<Func<Visitor, bool>>(Expression.Equal(Expression.Property(oParam, typeof(Visitor).GetMethod("get_CompanyLotID")), Expression.Constant(lCompanyLotID)),
                                                                                        new ParameterExpression[] { oParam }), Expression.Lambda<Func<Visitor, DateTime>>(Expression.Property(oParam2, typeof(Visitor).GetMethod("get_CreatedDate")), new ParameterExpression[] { oParam2 }), true);

            if (oResult != null)
            {
                Logger.Trace("[VisitorDataModel:QueryVisitorsByLot] Found");
            }
            else
            {
                // A null result from the base query becomes an empty list, so callers and the
                // Count trace below never see null.
                oResult = new List<Visitor>();
            }

            Logger.Trace("[VisitorDataModel:QueryVisitorsByLot] oResult.Count=" + oResult.Count);
            return oResult;
        }


        public async Task<bool> InsertVisitor(Visitor oVisitor)
        {
            bool bSuccess = false;

            Logger.Trace("[VisitorDataModel:InsertVisitor]");

            if (oVisitor != null)
            {

                ParameterExpression oParam = Expression.Parameter(typeof(Visitor), "d");

                Expression<Func<Visitor, bool>> oExpression = null;

                // The right side reads VisitorID from the oVisitor constant, giving d =>
                // d.VisitorID == oVisitor.VisitorID. Insert receives both the record and this
                // filter on its ID.
                oExpression = Expression.Lambda<Func<Visitor, bool>>(Expression.Equal(Expression.Property(oParam, typeof(Visitor).GetMethod("get_VisitorID")), Expression.Property(Expression.Constant(oVisitor), typeof(Visitor).GetMethod("get_VisitorID"))),
                new ParameterExpression[] { oParam });

                bSuccess = await Insert(oVisitor, oExpression);
            }


            Logger.Trace("[VisitorDataModel:InsertVisitor] bSuccess=" + bSuccess);
            return bSuccess;
        }

        public async Task<bool> UpdateVisitor(Visitor oVisitor)
        {
            bool bSuccess = false;

            Logger.Trace("[VisitorDataModel:UpdateVisitor]");

            if (oVisitor != null)
            {
                ParameterExpression oParam = Expression.Parameter(typeof(Visitor), "m");

                // Only these four fields are copied onto the matched record, so all other columns
                // keep their stored values. A newly editable column needs its own line here.
                Action<Visitor> oUpdateAction = (oVisitorRecord) =>
                {
                    oVisitorRecord.LicencePlate = oVisitor.LicencePlate;
                    oVisitorRecord.LicenceState = oVisitor.LicenceState;
                    oVisitorRecord.Status = oVisitor.Status;
                    oVisitorRecord.StatusDate = oVisitor.StatusDate;
                };

                // The filter matches on the VisitorID of the passed object, in the same way as
                // InsertVisitor.
                bSuccess = await Update(Expression.Lambda<Func<Visitor, bool>>(Expression.Equal(Expression.Property(oParam, typeof(Visitor).GetMethod("get_VisitorID")), Expression.Property(Expression.Constant(oVisitor), typeof(Visitor).GetMethod("get_VisitorID"))),
                                                                              new ParameterExpression[] { oParam }), oUpdateAction);
            }

            Logger.Trace("[VisitorDataModel:UpdateVisitor] bSuccess=" + bSuccess);
            return bSuccess;
        }

        public async Task<bool> UpdateVisitorStatus(Visitor oVisitor, String sNewStatus, DateTime dNewStatusTime)
        {
            bool bSuccess = false;

            Logger.Trace("[VisitorDataModel:UpdateVisitorStatus:2] ");
            
             if (oVisitor != null)
             {
                 // Only VisitorID is taken from the object, so its other unsaved changes are not
                 // written by this call.
                 bSuccess = await UpdateVisitorStatus(oVisitor.VisitorID, sNewStatus, dNewStatusTime);
             }

             return bSuccess;
        }

        public async Task<bool> UpdateVisitorStatus(Int64 lVisitorID, String sNewStatus, DateTime dNewStatusTime)
        {
            bool bSuccess = false;

            Logger.Trace("[VisitorDataModel:UpdateVisitorStatus] lVisitorID=" + lVisitorID);
            Logger.Trace("[VisitorDataModel:UpdateVisitorStatus] sStatus=" + StringUtilities.ForceString(sNewStatus, "NULL!!"));

            ParameterExpression oParam = Expression.Parameter(typeof(Visitor), "m");

            // Only Status and StatusDate change. The status string goes through ForceString before
            // it is stored.
            Action<Visitor> oUpdateAction = (oVisitorRecord) =>
            {
                oVisitorRecord.Status = StringUtilities.ForceString(sNewStatus);
                oVisitorRecord.StatusDate = dNewStatusTime;
            };

            // Matches on the lVisitorID argument directly, so this overload needs no Visitor
            // instance.
            bSuccess = await Update(Expression.Lambda<Func<Visitor, bool>>(Expression.Equal(Expression.Property(oParam, typeof(Visitor).GetMethod("get_VisitorID")), Expression.Constant(lVisitorID)),
                                                                      new ParameterExpression[] { oParam }), oUpdateAction);



            return bSuccess;
        }


        public async Task<bool> DeleteVisitor(Visitor oVisitor)
        {
            bool bSuccess = false;

            if (oVisitor != null)
            {
                // Forwards just the ID, so the row is deleted whether or not the object's other
                // fields match what is stored.
                bSuccess = await DeleteVisitor(oVisitor.VisitorID);
            }

            return bSuccess;
        }

        public async Task<bool> DeleteVisitor(Int64 lVisitorID)
        {
            ParameterExpression oParam = Expression.Parameter(typeof(Visitor), "d");

            // Deletes the rows whose VisitorID equals lVisitorID. Unlike the object overload, this
            // overload has no guard and always calls Delete.
            bool bSuccess = await Delete(Expression.Lambda<Func<Visitor, bool>>(Expression.Equal(Expression.Property(oParam, typeof(Visitor).GetMethod("get_VisitorID")), Expression.Constant(lVisitorID)),
                                                                        new ParameterExpression[] { oParam }));

            return bSuccess;
        }

        #endregion
    }
}
