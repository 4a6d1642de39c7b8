/*
 * Hosts the screen for editing a private-property violation's signature as an Android activity,
 * with its UI coming entirely from the layout resource that UfInitializeScreen sets as the content
 * view. The Uf overrides fit into BaseFragmentActivity's screen lifecycle; apart from setting that
 * layout, each one only writes a trace entry through Logger.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using Fragment = Android.Support.V4.App.Fragment;
using Toast = Android.Widget.Toast;

using AndroidNet = Android.Net;
using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.Signature
{
    /// <summary>
    /// Listing Orientation and ScreenSize in ConfigurationChanges keeps this instance alive on
    /// rotation or resize instead of letting Android recreate it, AdjustResize shrinks the window
    /// when the soft keyboard appears, and ScreenOrientation pins the screen to landscape.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_signature_label", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Landscape)]
    public class RangerViolationEditSignatureActivity : BaseFragmentActivity
    {
        public RangerViolationEditSignatureActivity()
        {
            Logger.Trace("[RangerViolationEditSignatureActivity:RangerViolationEditSignatureActivity]");
        }

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerViolationEditSignatureActivity:UfInitializeScreen]");

            this.SetContentView(Resource.Layout.ranger_pp_violationdetail_signature_edit_activity);
        }

        /// <summary>
        /// The method contains no await, so the Task it returns has already completed by the time
        /// the caller gets it.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerViolationEditSignatureActivity:UfPopulateScreen]");
        }


        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerViolationEditSignatureActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerViolationEditSignatureActivity:UfCleanupScreen]");
        }
    }
}
