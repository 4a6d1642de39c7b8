/*
 * Reads and writes typed configuration values for background models through a
 * ConfigurationDataModel resolved from the TinyIoC container on each call. Both helpers skip the
 * store when the key is null or empty or when resolution returns null, and trace the outcome.
 */
using System;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Models;
using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.Database;

using TinyIoC;

namespace QuameFen.Shared.Core.Models.Common {
    public class RangerBackgroundModel : BaseBackgroundModel{
        public RangerBackgroundModel() {
            Logger.Trace("[RangerBackgroundModel:RangerBackgroundModel]");
        }
        /// <summary>
        /// Returns default(T) unless there is a non-empty key and a resolved data model; for
        /// example, an empty key with T as int yields 0.
        /// </summary>
        protected async Task<T> GetConfigurationValue<T>(string sKey) {
            T emRet;
            emRet= default(T);
            if (sKey != null && sKey.Length > 0) {
                var emConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                if(emConfigurationDataModel!=null) {
                    emRet = await emConfigurationDataModel.Get<T>(sKey);
                }
            }
            Logger.Trace("[RangerBackgroundModel:GetConfigurationValue] "+ sKey.ForceString("NULL!!") + "=" +emRet.ForceString("NULL!!"));
            return emRet;
        }
        /// <summary>
        /// Reports false when the key is null or empty or no data model resolves; otherwise it
        /// passes on the store's own result.
        /// </summary>
        protected async Task<bool> SetConfigurationValue<T>(string sKey, T oValue) {
            var bSuccess= false;
            if (sKey != null && sKey.Length > 0) {
                var emConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                if (emConfigurationDataModel != null) {
                    bSuccess = await emConfigurationDataModel.Set<T>(sKey, oValue);
                }
            }
            // The failure trace leaves out the key and value, so a rejected write and a skipped
            // one look the same in the log.
            if (bSuccess) {
                Logger.Trace("[RangerBackgroundModel:SetConfigurationValue] " + sKey.ForceString("NULL!!") + "=" + oValue.ForceString("NULL!!"));
            } else {
                Logger.Trace("[RangerBackgroundModel:SetConfigurationValue] bSuccess="+bSuccess);
            }
            return bSuccess;
        }
    }
}
