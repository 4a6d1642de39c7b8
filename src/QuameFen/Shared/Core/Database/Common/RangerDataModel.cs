/*
 * Extends the base data model with one operation that stamps records of any ILastAlertDateTime
 * table with the current time. The work goes to the inherited generic Update, which receives the
 * caller's match expression and an action that sets the alert field on a record.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

using QuameFen.Shared.Core.Database.PrivateProperty.Common;

using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Diagnostics;

using SQLite;

namespace QuameFen.Shared.Core.Database.Common
{
    public class RangerDataModel : BaseDataModel
    {
        #region Constructors

        public RangerDataModel() : base()
        {
            Logger.Trace("[RangerDataModel:RangerDataModel]");
        }

        #endregion Constructors

        #region Methods

        public async Task<bool> UpdateLastAlertDateTime<T>(
            Expression<Func<T, bool>> oMatchExpression) where T: ILastAlertDateTime, new()
        {
            var bSuccess = false;

            Logger.Trace("[RangerDataModel:UpdateLastAlertDateTime]");

            Action<T> oUpdateAction = oRecord =>
                {
                    // DateTime.Now is local time, so the stored value follows the device's time
                    // zone. The action touches only LastAlertDateTime.
                    oRecord.LastAlertDateTime = DateTime.Now;
                };

            // The result is exactly the flag Update reports; the earlier false is only a
            // placeholder.
            bSuccess = await this.Update<T>(oMatchExpression, oUpdateAction);

            Logger.Trace("[RangerDataModel:UpdateLastAlertDateTime] bSuccess=" + bSuccess);

            return bSuccess;
        }

        #endregion Methods
    }
}
