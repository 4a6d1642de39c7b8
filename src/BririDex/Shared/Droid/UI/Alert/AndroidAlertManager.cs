/*
 * Shows an Android OK alert, or refreshes the current screen, for a generic navigation value T,
 * and can be called from any thread. Every public entry point funnels into the six-argument
 * Notify. That method posts work to the main looper, gets the current Activity from the
 * BaseApplication, and sends refresh requests to RefreshScreen and alert requests to ShowAlert.
 * ShowAlert builds the dialog, optionally starts audible playback and brings the app forward.
 * Pressing OK stops the audible and calls Acknowledged, whose base behaviour is another
 * RefreshScreen. Failures along the way are written to the trace log and swallowed rather than
 * thrown.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Droid.App;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BririDex.Shared.Droid.UI.Alert
{
    /// <summary>
    /// Manager that will present an alert.  Respond to the Notify to present
    /// an alert.
    /// </summary>
    public class AndroidAlertManager<T> : BaseAlertManager, IAlertManager<T>
    {
        public AndroidAlertManager() : base()
        {
            Logger.Trace("[AndroidAlertManager:AndroidAlertManager]");
        }

        /// <summary>
        /// A refresh-only request: bRefresh true makes the posted work call RefreshScreen, so the
        /// null title, the null message and default(T) are never shown.
        /// </summary>
        public bool Refresh()
        {
            return Notify(null, null, null, default(T), false, true);
        }

        /// <summary>
        /// Audible defaults to true for this overload.
        /// </summary>
        public bool Notify(string sTitle, string sMessage, T eNavigation)
        {
            return Notify(sTitle, sMessage, null, eNavigation, true, false);
        }

        public bool Notify(string sTitle, string sMessage, T eNavigation, bool bAudible)
        {
            return Notify(sTitle, sMessage, null, eNavigation, bAudible, false);
        }

        /// <summary>
        /// Returns true as soon as the work has been posted, so the result says nothing about
        /// whether an activity was found or an alert appeared; those outcomes only reach the trace
        /// log.
        /// </summary>
        public bool Notify(string sTitle, string sMessage, string sNotificationSummary, T eNavigation, bool bAudible, bool bRefresh)
        {
            bool bSuccess = false;

            Logger.Trace("[AndroidAlertManager:Notify]");

            //
            // Switch to the UI Thread and starting operating on the UI thread.
            //
            using (Android.OS.Handler oHandler = new Android.OS.Handler(Android.OS.Looper.MainLooper))
            {
                // Dialogs and the activity must be touched on the main thread, so all real work
                // happens inside this posted lambda, and Notify itself can be called from a
                // background thread.
                oHandler.Post(async () =>
                {
                    Logger.Trace("[AndroidAlertManager:Notify] UI THREAD");

                    try
                    {
                        // CurrentActivity comes from the app's BaseApplication; with any other
                        // Application type there is no activity to draw on, and the request is
                        // only logged.
                        if (Android.App.Application.Context is BaseApplication)
                        {
                            Logger.Trace("[AndroidAlertManager:Notify] Have Application");
                            BaseApplication oApplication = (BaseApplication) Android.App.Application.Context;
                            Activity oActivity = oApplication.CurrentActivity;
                            if (oActivity != null)
                            {
                                Logger.Trace("[AndroidAlertManager:Notify] Have Activity");

                                if (bRefresh == true)
                                {
                                    await RefreshScreen(oActivity);
                                }
                                else
                                {
                                    await ShowAlert(oApplication, oActivity, sTitle, sMessage, eNavigation, bAudible);
                                }
                            }
                            else
                            {
                                Logger.Trace("[AndroidAlertManager:Notify] ERROR - No Activity!");
                            }

                        }
                        else
                        {
                            Logger.Trace("[AndroidAlertManager:Notify] ERROR - Application not a BaseApplication!");
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Trace("[AndroidAlertManager:Notify] EXCEPTION E=" + e.ToString());
                    }
                });

                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// Only a BaseFragmentActivity can be refreshed; a null activity or any other type is a
        /// silent no-op. An exception from UfRefreshScreen is logged and dropped, so callers such
        /// as Acknowledged still complete.
        /// </summary>
        protected async virtual Task RefreshScreen(Activity oActivity)
        {
            Logger.Trace("[AndroidAlertManager:RefreshScreen]");

            try
            {
                if(oActivity != null)
                {
                    if(oActivity is BaseFragmentActivity)
                    {
                        // Force a refresh of the screen to pull down new data.
                        await ((BaseFragmentActivity)oActivity).UfRefreshScreen();
                    }
                }

            }
            catch (Exception e)
            {
                Logger.Trace("[AndroidAlertManager:RefreshScreen] EXCEPTION E=" + e.ToString());
                // Ignore failure we tried
            }

        }


        /// <summary>
        /// Runs once the user presses OK on an alert: refreshes the screen. An app's manager
        /// overrides it to act on the alert's navigation value.
        /// </summary>
        protected async virtual Task Acknowledged(Activity oActivity, T eNavigation)
        {
            await RefreshScreen(oActivity);
        }

        public async virtual Task<bool> ShowAlert(BaseApplication oApplication, Activity oActivity, string sTitle, string sMessage, T eNavigation, bool bAudible)
        {
            bool bSuccess = false;

            Logger.Trace("[AndroidAlertManager:ShowAlert]");

            try
            {
                // The dialog is not cancelable, so back or an outside tap cannot dismiss it; OK is
                // the only way out, which ensures the audible stop and Acknowledged both run.
                Android.App.AlertDialog.Builder oDialogAlert = (new AlertDialog.Builder(oActivity)).SetTitle(sTitle).SetMessage(sMessage).SetCancelable(false);
                // This async lambda runs later, when the button is pressed, so anything thrown
                // from Acknowledged is outside this method's try/catch.
                oDialogAlert = oDialogAlert.SetPositiveButton("OK", async (senderAlert, args) =>
                {
                    Logger.Trace("[AndroidAlertManager:ShowAlert:OK] OK Pressed");

                    // Stop playing audible.
                    StopAudible();

                    await Acknowledged(oActivity, eNavigation);

                });
                
                oDialogAlert.Show();

                Logger.Trace("[AndroidAlertManager:ShowAlert] bAudible=" + bAudible);

                // Play beep sound?
                if (bAudible == true)
                {
                    // StartAudible and StopAudible come from BaseAlertManager; the OK handler
                    // above is what calls StopAudible.
                    StartAudible(15);
                }

                Logger.Trace("[AndroidAlertManager:ShowAlert] Request foreground");

                // This runs after the dialog is shown, so an alert raised while the app is in the
                // background is already on the activity when the task moves forward. Its result is
                // ignored: bSuccess depends only on nothing having thrown.
                BringAppToForegroundIfNotAlready(oApplication);

                Logger.Trace("[AndroidAlertManager:ShowAlert] Done");

                bSuccess = true;
            }
            catch (Exception e)
            {
                Logger.Trace("[AndroidAlertManager:ShowAlert] EXCEPTION E=" + e.ToString());
            }

            return bSuccess;
        }


        /// <summary>
        /// Returns true when the app is already in the foreground; otherwise it returns whatever
        /// BringAppToForeground reports.
        /// </summary>
        protected bool BringAppToForegroundIfNotAlready(BaseApplication oApp)
        {
            bool bSuccess = false;

            // Last port of call - try yanking the app.
            if (oApp.IsApplicationInForeground() == false)
            {
                Logger.Trace("[AndroidAlertManager:BringAppToForegroundIfNotAlready] App IS NOT in foreground.");
                bSuccess = BringAppToForeground(oApp);
            }
            else
            {
                Logger.Trace("[AndroidAlertManager:BringAppToForegroundIfNotAlready] App IS in foreground");
                bSuccess = true;
            }

            return bSuccess;
        }


        /// <summary>
        /// Finds this app's task by the package name of its top activity and moves it to the front
        /// with no extra flags; it returns false when nothing matched or something threw.
        /// </summary>
        protected bool BringAppToForeground(Context oContext)
        {
            bool bSuccess = false;

            Logger.Trace("[AndroidAlertManager:BringAppToForeground]");

            try
            {
                ActivityManager oActivityManager = (ActivityManager)oContext.GetSystemService(Context.ActivityService);

                // Get All running tasks
                List<ActivityManager.RunningTaskInfo> oRunningTasks = new List<ActivityManager.RunningTaskInfo>(oActivityManager.GetRunningTasks(100));
                if (oRunningTasks != null)
                {
                    // Look for our package in the list
                    Logger.Trace("[AndroidAlertManager:BringAppToForeground] oContext.PackageName=" + oContext.PackageName);
                    // SingleOrDefault throws if two or more of the first 100 running tasks have
                    // this package on top. That exception lands in the catch below, and the method
                    // returns false, the same as when there is no match.
                    ActivityManager.RunningTaskInfo oMyTask = oRunningTasks.SingleOrDefault(match => match.TopActivity.PackageName.Equals(oContext.PackageName));
                    if (oMyTask != null)
                    {
                        // Found the package, now bounce the app!
                        Logger.Trace("[AndroidAlertManager:BringAppToForeground] oMyTask.Id=" + oMyTask.Id);
                        oActivityManager.MoveTaskToFront(oMyTask.Id, 0);
                        bSuccess = true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[AndroidAlertManager:BringAppToForeground2] EXCEPTION E=" + e.ToString());
            }

            Logger.Trace("[AndroidAlertManager:BringAppToForeground2] bSuccess=" + bSuccess);
            return bSuccess;
        }

    }
}
