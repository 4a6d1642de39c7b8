/*
 * A screen that only sets its tow-status layout; its populate, pause and cleanup hooks just write
 * trace entries. The activity attribute gives it a label resource and makes the window resize when
 * the soft keyboard opens.
 */
using System.Threading.Tasks;

using Android.OS;
using Android.App;
using Android.Content.PM;
using Android.Views;

using TinyIoC;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI;

using Resource = global::Shared.Droid.Resource;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.TowStatus
{
    /// <summary>
    /// With Orientation and ScreenSize listed under ConfigurationChanges, Android hands rotation to
    /// the running activity instead of recreating it.
    /// </summary>
    [Activity(
        Label = "@string/ranger_pp_violation_tow_status_label",
        WindowSoftInputMode = Android.Views.SoftInput.AdjustResize,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerViolationTowStatusActivity : BaseFragmentActivity
    {
        public RangerViolationTowStatusActivity() : base()
        {
            Logger.Trace("[RangerViolationTowStatusActivity:RangerViolationTowStatusActivity]");
        }

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerViolationTowStatusActivity:UfInitializeScreen]");

            // The layout is set in the initialize hook, so it is in place before UfPopulateScreen
            // runs.
            SetContentView(Resource.Layout.ranger_pp_violationdetail_towstatus_activity);

        }

        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerViolationTowStatusActivity:UfPopulateScreen]");


        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerViolationTowStatusActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerViolationTowStatusActivity:UfCleanupScreen]");
        }

    }
}
