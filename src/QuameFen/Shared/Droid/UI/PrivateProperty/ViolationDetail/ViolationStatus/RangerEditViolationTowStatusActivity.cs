/*
 * Shows a fixed layout as an Android activity and writes a trace log line from each of its four
 * screen hooks; no data is loaded or saved, and the hooks share no state.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using Logger = BririDex.Shared.Core.Diagnostics.Logger;


namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationStatus
{

    /// <summary>
    /// Listing screen size and orientation changes keeps a rotation from recreating the activity,
    /// and AdjustResize shrinks the window when the soft keyboard appears.
    /// </summary>
    [global::Android.App.Activity(Label = "@string/ranger_pp_violation_tow_status_label", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class RangerEditViolationTowStatusActivity : BaseFragmentActivity
    {
        public RangerEditViolationTowStatusActivity() { }

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerEditViolationTowStatusActivity:UfInitializeScreen]");

            SetContentView(global::Shared.Droid.Resource.Layout.ranger_pp_violationdetail_towstatus_edit_activity);
        }

        /// <summary>
        /// Nothing is awaited, so the returned task completes synchronously.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            try
            {
                Logger.Trace("[RangerEditViolationTowStatusActivity:UfPopulateScreen]");
            }
            catch (Exception ex)
            {
                // A bare throw rethrows the caught exception with its original stack trace.
                throw;
            }
        }


        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerEditViolationTowStatusActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
           Logger.Trace("[RangerEditViolationTowStatusActivity:UfCleanupScreen]");
        }
    }
}
