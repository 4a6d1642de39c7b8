/*
 * Hosts the violation signature screen by setting its content view from the signature activity
 * layout in UfInitializeScreen. The populate, pause and cleanup hooks only write trace logs.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using Resource = global::Shared.Droid.Resource;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.Signature
{
    /// <summary>
    /// The title comes from a string resource. AdjustResize makes the window resize when the soft
    /// keyboard opens. Handling ScreenSize and Orientation changes stops Android from recreating
    /// the activity on rotation.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_signature_label", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class RangerViolationSignatureActivity : BaseFragmentActivity
    {
        public RangerViolationSignatureActivity()
        {
            Logger.Trace("[RangerViolationSignatureActivity:RangerViolationSignatureActivity]");
        }

        public override void UfInitializeScreen (Bundle oBundle)
        {
            Logger.Trace("[RangerViolationSignatureActivity:UfInitializeScreen]");
            // All on-screen content for this activity comes from this layout.
            SetContentView(Resource.Layout.ranger_pp_violationdetail_signature_activity);
        }

        public async override Task UfPopulateScreen ()
        {
            Logger.Trace("[RangerViolationSignatureActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen ()
        {
            Logger.Trace("[RangerViolationSignatureActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen ()
        {
            Logger.Trace("[RangerViolationSignatureActivity:UfCleanupScreen]");
        }
    }
}
