/*
 * Sends text messages through the IPlatformSMS registered in the TinyIoC container, turning a
 * missing service or any exception into a traced false result.
 */
using System.Collections.Generic;
using BririDex.Shared.Core.Diagnostics;
using TinyIoC;
using BririDex.Shared.Core.Environment;

namespace BririDex.Shared.Core.DeviceServices
{
    public class SMSManager
    {
        #region Constructors

        public SMSManager()
        {
            Logger.Trace("[SMSManager:SMSManager]");
        }


        #endregion


        #region Utilities

        /// <summary>
        /// The recipient list and message are handed straight to the platform service, with no
        /// empty or null checks here.
        /// </summary>
        public virtual bool SendSMS(List<string> oRecipients, string sMessage)
        {
            bool bSuccess = false;

            try
            {
                IPlatformSMS oSMS = TinyIoCContainer.Current.Resolve<IPlatformSMS>();
                if (oSMS != null)
                {
                    bSuccess = oSMS.SendSMS(oRecipients, sMessage);
                }
            }
            catch (System.Exception oException)
            {
                Logger.Trace("[SMSManager:SendSMS] EXCEPTION E=" + oException.ToString());
            }
            Logger.Trace("[SMSManager:SendSMS] bSuccess=" + bSuccess);

            return bSuccess;
        }
        #endregion
    }
}
