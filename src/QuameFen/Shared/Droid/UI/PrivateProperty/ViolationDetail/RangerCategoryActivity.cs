using BririDex.Shared.Core.Diagnostics;
using System;
using System.Threading.Tasks;


using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Droid.Integration.Camera;
using TinyIoC;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail
{
    /// <summary>
    /// Ranger Category Activitiy
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerCategoryActivity 
        :
        BaseFragmentActivity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RangerCategoryActivity()
        {
        }

        /// <summary>
        /// Initialize the screen
        /// </summary>
        public override void UfInitializeScreen(Android.OS.Bundle oBundle)
        {
            Logger.Trace("[RangerCategoryActivity(ViolationDetail):UfInitializeScreen]");

            // Load the appropriate screen
            SetContentView(global::Shared.Droid.Resource.Layout.ranger_pp_violationdetail_category_activity);
        }

        /// <summary>
        /// Populate the screen
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerCategoryActivity(ViolationDetail):UfPopulateScreen]");

            var oModel = new ViolationModel();
            // When no current violation is found, the title is left at its default.
            var oItem = await oModel.GetViolation();
            if (oItem != null)
            {
                // Update the title
                ActionBar.Title = Resources.GetString(global::Shared.Droid.Resource.String.ranger_pp_violationdetail_category_activity_title) + " - " + oItem.GetFormattedVehicleDescription("No Vehicle Description");
            }
        }

        /// <summary>
        /// Pause the screen and save any state, etc before we leave.
        /// </summary>
        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerCategoryActivity(ViolationDetail):UfPauseScreen]");
        }

        /// <summary>
        /// Cleanup as we are backing out
        /// </summary>
        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerCategoryActivity(ViolationDetail):UfCleanupScreen]");
        }

        /// <summary>
        /// Back button pressed
        /// </summary>
        public override void OnBackPressed()
        {
            // Get out of here
            Finish();
        }

        /// <summary>
        /// Callback for an activity we started returning
        /// </summary>
        protected override void OnActivityResult(int iRequestCode, [GeneratedEnum] Result oResultCode, Intent data)
        {
            bool bHandled = false;

            Logger.Trace($"[RangerCategoryActivity(ViolationDetail):OnActivityResult] iRequestCode={iRequestCode}");
            Logger.Trace($"[RangerCategoryActivity(ViolationDetail):OnActivityResult] oResultCode={oResultCode}  (OK={(int)Result.Ok}, Canceled={(int)Result.Canceled})");

            // The base class handles the result first; the camera then gets a chance at it
            // whatever the base did.
            base.OnActivityResult(iRequestCode, oResultCode, data);

            // NOTE: If someone else did not already handle this message, we can handle it here.
            var oCamera = TinyIoCContainer.Current.Resolve<AndroidCamera>();
            if (oCamera != null)
            {
                // The value returned shows only whether the camera handled this request code, and
                // it is used for logging alone.
                bHandled = oCamera.OnActivityResult(iRequestCode, oResultCode, data);
            }

            Logger.Trace($"[RangerCategoryActivity(ViolationDetail):OnActivityResult] bHandled={bHandled}");
        }
    }
}
