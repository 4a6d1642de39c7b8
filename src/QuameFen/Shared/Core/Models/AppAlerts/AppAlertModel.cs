/*
 * Records and reads app alerts through an AppAlertDataModel resolved from the TinyIoC container on
 * every call. Add inserts one alert stamped with the local time and then trims the stored alerts.
 * GetAppAlerts returns whatever the data model's QueryAll yields. Neither method keeps state
 * between calls.
 */
namespace QuameFen.Shared.Core.Models.AppAlerts
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using QuameFen.Shared.Core.Models.Common;
    using QuameFen.Shared.Core.Database.Common.AppAlerts;
    using BririDex.Shared.Core.Diagnostics;
    using TinyIoC;

    #endregion

    public class AppAlertModel : RangerModel
    {
        #region Construction

        public AppAlertModel()
        {
            Logger.Trace("[AppAlertModel:AppAlertModel]");
        }

        #endregion

        #region Base Database Interface

        /// <summary>
        /// Returns false without touching storage when the container yields no data model;
        /// otherwise returns the insert's own result.
        /// </summary>
        public async Task<Boolean> Add(String sTitle, String sMessage)
        {
            Logger.Trace("[AppAlertModel:Add]");

            Boolean bSuccess = false;

            AppAlertDataModel oAppAlertDataModel = TinyIoCContainer.Current.Resolve<AppAlertDataModel>();

            if (oAppAlertDataModel != null)
            {
                bSuccess = await oAppAlertDataModel.InsertAppAlert(sTitle, sMessage, DateTime.Now);

                // Truncate runs after every insert attempt, even a failed one; its count is only
                // logged.
                Int32 iTruncated = await oAppAlertDataModel.Truncate();

                Logger.Trace("[AppAlertModel:Add] iTruncated=" + iTruncated);
            }

            Logger.Trace("[AppAlertModel:Add] bSuccess=" + bSuccess);

            return bSuccess;
        }

        public async Task<List<AppAlert>> GetAppAlerts()
        {
            Logger.Trace("[AppAlertModel:GetAppAlerts]");

            // Stays null when no data model is resolved, so callers must handle a null list as
            // well as an empty one.
            List<AppAlert> oAppAlerts = null;

            AppAlertDataModel oAppAlertDataModel = TinyIoCContainer.Current.Resolve<AppAlertDataModel>();

            if (oAppAlertDataModel != null)
            {
                oAppAlerts = await oAppAlertDataModel.QueryAll(true);
            }

            // Each alert's text is followed by ", ", so two alerts log as "a, b, " with a trailing
            // separator.
            Logger.Trace("[AppAlertModel:GetAppAlerts] GetAppAlerts=" + 
                ((oAppAlerts != null) ? String.Concat(oAppAlerts.Select(o => o.ToString() + ", ")) : "NULL!!!"));

            return oAppAlerts;
        }

        #endregion
    }
}
