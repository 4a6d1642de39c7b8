/*
 * Sends email through whichever IPlatformEmail is registered in the TinyIoC container, so the
 * shared code needs no platform mail API.
 */
using System.Collections.Generic;
using BririDex.Shared.Core.Diagnostics;

using TinyIoC;
using BririDex.Shared.Core.Environment;

namespace BririDex.Shared.Core.DeviceServices
{
    public class EmailManager
    {
        #region Constructors

        public EmailManager()
        {
            Logger.Trace("[EmailManager:EmailManager]");
        }


        #endregion


        #region Utilities

        /// <summary>
        /// Resolves the platform service on each call; a resolution failure or an exception from
        /// the platform is caught and traced, so callers only see false.
        /// </summary>
        public virtual bool SendEmail(List<string> oRecipients, string sSubject, string sBody)
        {
            bool bSuccess = false;

            try
            {
                IPlatformEmail oEmail = TinyIoCContainer.Current.Resolve<IPlatformEmail>();
                if (oEmail != null)
                {
                    bSuccess = oEmail.SendEmail(oRecipients, sSubject, sBody);
                }
            }
            catch (System.Exception oException)
            {
                Logger.Trace("[EmailManager:SendEmail] EXCEPTION E=" + oException.ToString());
            }
            Logger.Trace("[EmailManager:SendEmail] bSuccess=" + bSuccess);

            return bSuccess;
        }

        #endregion
    }
}
