/*
 * Repeats an alert on a timer by way of BaseBackgroundTask, whose PerformTask calls
 * PlayNotification. The constructor turns the interval in seconds into the base DelayInterval in
 * milliseconds. In this class PlayNotification, Vibrate and Audible do nothing and return false,
 * so a subclass supplies the actual sound or vibration. Exceptions from the notification are
 * caught and traced so the task itself keeps its state.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Threading;
using Android.App;
using System;
using System.Threading.Tasks;
using Exception = System.Exception;

namespace BririDex.Shared.Core.UI.Alert
{
    public class BaseAudibleAlertTask : BaseBackgroundTask<int>, IAudibleAlertTask
    {

        #region Constructors

        /// <summary>
        /// The default of 15 seconds sets DelayInterval to 15000 milliseconds.
        /// </summary>
        public BaseAudibleAlertTask(int iInterval = 15)
            : base("BaseAudibleAlertTask")
        {
            Logger.Trace("[BaseAudibleAlertTask:BaseAudibleAlertTask]");
            this.DelayInterval = (long)TimeSpan.FromSeconds(iInterval).TotalMilliseconds;
            this.DelayParameter = 0;
        }

        #endregion



        #region Tasks Methods

        /// <summary>
        /// Parameterless start for IAudibleAlertTask, using an immediate first delay expiry.
        /// </summary>
        public bool Start()
        {
            return Start(true);
        }

        public bool Start(bool bImmediateDelayExpiration)
        {
            Logger.Trace("[BaseAudibleAlertTask:Start]");
            // The base result is not inspected; this method returns true after the call.
            base.Start(bImmediateDelayExpiration);

            return true;
        }

        /// <summary>
        /// Declared with new, so a call through a BaseBackgroundTask reference goes straight to the
        /// base method and skips this trace.
        /// </summary>
        public new bool PleaseStop()
        {
            Logger.Trace("[BaseAudibleAlertTask:PleaseStop]");
            return base.PleaseStop();
        }

        /// <summary>
        /// The int message and queue flag are only traced; each run just plays the notification.
        /// </summary>
        protected override async Task<bool> PerformTask(int oNewMessage, bool bQueueEmpty)
        {
            Logger.Trace("[BaseAudibleAlertTask:PerformTask] bQueueEmpty=" + bQueueEmpty);
            bool bSuccess = false;
            try
            {
                PlayNotification();
            }
            catch (System.Exception oException)
            {
                Logger.Trace("[BaseAudibleAlertTask:PerformTask] EXCEPTION E=" + oException.ToString()); 
            }
            Logger.Trace("[BaseAudibleAlertTask:PerformTask] bSuccess=" + bSuccess);

            return bSuccess;
        }

        #endregion


        #region Device Capabilite Implementation

        /// <summary>
        /// Hook for subclasses to play the alert; PerformTask calls it on each run.
        /// </summary>
        protected virtual bool PlayNotification()
        {
            bool bSuccess = false;

            Logger.Trace("[BaseAudibleAlertTask:PlayNotification] bSuccess=" + bSuccess);
            
            return bSuccess;
        }

        /// <summary>
        /// Vibration hook; nothing in this class calls it.
        /// </summary>
        protected virtual bool Vibrate(long lMilliseconds)
        {
            bool bSuccess = false;

            Logger.Trace("[BaseAudibleAlertTask:Vibrate] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// Sound hook; nothing in this class calls it.
        /// </summary>
        protected virtual bool Audible()
        {
            bool bSuccess = false;

            Logger.Trace("[BaseAudibleAlertTask:Audible] bSuccess=" + bSuccess);

            return bSuccess;
        }

        #endregion

    }
}
