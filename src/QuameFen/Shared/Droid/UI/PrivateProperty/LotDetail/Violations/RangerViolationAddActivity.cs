/*
 * Hosts the manual violation add form. The content view comes from a layout resource set in
 * UfInitializeScreen, and the other overridden hooks only write trace entries. The attribute
 * declares orientation and screen-size changes as handled by the activity, so Android does not
 * recreate it on rotation, and the window resizes when the soft keyboard appears.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;

using BririDex.Shared.Core.Diagnostics;

using Resource = global::Shared.Droid.Resource;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.Violations
{
    /// <summary>
    /// Activity for the manual Ranger violation form.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_violation_label_singular", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
    public class RangerViolationAddActivity : BririDex.Shared.Droid.UI.BaseFragmentActivity
    {
        public RangerViolationAddActivity() : base()
        {
        }

        #region Loading Form and Setting Site Information

        /// <summary>
        /// Everything this screen shows comes from this one layout, and the bundle argument is not
        /// read.
        /// </summary>
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerViolationAddActivity:UfInitializeScreen]");

            //Insert the fragment that will be used.
            this.SetContentView(Resource.Layout.ranger_pp_lotdetail_violations_add_activity);
        }

        /// <summary>
        /// The body has no await, so the task it returns is already complete when the method
        /// returns.
        /// </summary>
        public async override Task UfPopulateScreen()
        {
            Logger.Trace("[RangerViolationAddActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerViolationAddActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerViolationAddActivity:UfCleanupScreen]");
        }

        #endregion
    }
}
