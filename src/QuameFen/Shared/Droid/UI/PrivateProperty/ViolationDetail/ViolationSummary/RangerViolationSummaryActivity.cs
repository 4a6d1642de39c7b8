/*
 * Hosts the violation summary screen by setting its content view to the summary activity layout.
 * Beyond that, the constructor and each overridden hook only write a trace entry. The attribute
 * makes the activity handle orientation and screen-size changes itself rather than being
 * recreated, and it resizes the window for the soft keyboard.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;

using Resource = global::Shared.Droid.Resource;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationSummary
{
    /// <summary>
    /// Activity for the Ranger violation summary.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_violation_summary_label", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
    public class RangerViolationSummaryActivity : BririDex.Shared.Droid.UI.BaseFragmentActivity
    {
        /// <summary>
        /// Construction itself is traced, so the log shows a trace entry from here before any entry
        /// from a screen hook.
        /// </summary>
        public RangerViolationSummaryActivity() : base()
        {
            Logger.Trace("[RangerViolationSummaryActivity:RangerViolationSummaryActivity]");
        }

        #region Loading Form and Setting Site Information

        /// <summary>
        /// The bundle is not read, so the layout alone decides what the screen contains.
        /// </summary>
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerViolationSummaryActivity:UfInitializeScreen]");

            //Insert the fragment that will be used.
            this.SetContentView(Resource.Layout.ranger_pp_violationdetail_violationsummary_activity);
        }

        /// <summary>
        /// The body has no await, so the task it returns is already complete when the method
        /// returns.
        /// </summary>
        public async override Task UfPopulateScreen()
        {
            Logger.Trace("[RangerViolationSummaryActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerViolationSummaryActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerViolationSummaryActivity:UfCleanupScreen]");
        }

        #endregion
    }
}
