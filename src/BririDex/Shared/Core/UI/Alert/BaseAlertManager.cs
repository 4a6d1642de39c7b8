
/*
 * Starts and stops an audible alert task for subclasses. StartAudible resolves the task from the
 * TinyIoC container on its first call and keeps it in m_IAudibleAlertTask. StopAudible only acts
 * on a task already held, so it returns false if no earlier StartAudible call obtained one.
 */
using BririDex.Shared.Core.Diagnostics;

namespace BririDex.Shared.Core.UI.Alert
{
    public class BaseAlertManager
    {
        #region Constructors
        public BaseAlertManager()
        {
        }
        #endregion

        #region Properties
        protected IAudibleAlertTask m_IAudibleAlertTask { get; set; }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Returns true once a task is held and Start has been called on it. A repeat call reuses
        /// the cached task and does not resolve it again.
        /// </summary>
        protected bool StartAudible(int iAlertInterval = 15)
        {
            bool bResult = false;

            Logger.Trace("[BaseAlertManager:StartAudible]");

            // The task is resolved only while none is cached. If the container gives back null, it
            // is tried again on the next call.
            if(m_IAudibleAlertTask == null)
            {
                m_IAudibleAlertTask = TinyIoC.TinyIoCContainer.Current.Resolve<IAudibleAlertTask>();
            }

            if (m_IAudibleAlertTask != null)
            {
                m_IAudibleAlertTask.Start();

                bResult = true;
            }

            Logger.Trace("[BaseAlertManager:StartAudible] bSuccess=" + bResult);
            return bResult;
        }

        protected bool StopAudible()
        {
            bool bResult = false;

            Logger.Trace("[BaseAlertManager:StopAudible]");

            if (m_IAudibleAlertTask != null)
            {
                m_IAudibleAlertTask.PleaseStop();

                bResult = true;
            }

            Logger.Trace("[BaseAlertManager:StopAudible] bSuccess=" + bResult);
            return bResult;
        }
        #endregion
    }
}
