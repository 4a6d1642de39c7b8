/*
 * Hosts the screen for editing a violation's summary as an Android activity whose UI comes
 * entirely from a layout resource. Unlike the signature screen, it does not fix the orientation.
 * Apart from UfInitializeScreen setting that layout, each Uf override of BaseFragmentActivity only
 * writes a trace entry.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using Fragment = Android.Support.V4.App.Fragment;
using AndroidNet = Android.Net;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using Shared.Droid;


namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationSummary
{
    /// <summary>
    /// Declaring Orientation and ScreenSize changes keeps this instance alive across rotation
    /// instead of letting Android recreate it, and AdjustResize resizes the window for the soft
    /// keyboard.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_violation_summary_label", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class RangerEditViolationSummaryActivity : BaseFragmentActivity
    {
        public RangerEditViolationSummaryActivity() { }

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerEditViolationSummaryActivity:UfInitializeScreen]");

            this.SetContentView(Resource.Layout.ranger_pp_violationdetail_violationsummary_edit_activity);
        }

        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerEditViolationSummaryActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerEditViolationSummaryActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerEditViolationSummaryActivity:UfCleanupScreen]");
        }
    }
}
