/*
 * Dials a number through the IPlatformPhone registered in the TinyIoC container, turning a missing
 * service or any exception into a traced false result.
 */
using BririDex.Shared.Core.Diagnostics;

using TinyIoC;
using BririDex.Shared.Core.Environment;

namespace BririDex.Shared.Core.DeviceServices
{
    public class PhoneManager
    {
        #region Constructors

        public PhoneManager()
        {
            Logger.Trace("[PhoneManager:PhoneManager]");
        }


        #endregion






        #region Utilities

        /// <summary>
        /// The number is forwarded unchanged, with no formatting or validation, and the service is
        /// resolved again on each call.
        /// </summary>
        public virtual bool Dial(string sPhoneNumber)
        {
            bool bSuccess = false;

            try
            {
                IPlatformPhone oPhone = TinyIoCContainer.Current.Resolve<IPlatformPhone>();
                if (oPhone != null)
                {
                    bSuccess = oPhone.Dial(sPhoneNumber);
                }
            }
            catch (System.Exception oException)
            {
                Logger.Trace("[PhoneManager:Dial] EXCEPTION E=" + oException.ToString());
            }
            Logger.Trace("[PhoneManager:Dial] bSuccess=" + bSuccess);

            return bSuccess;
        }

        #endregion
    }
}
