/*
 * Screen activity driven by BaseFragmentActivity's Uf hooks. UfInitializeScreen sets the layout,
 * and UfPopulateScreen puts the current lot's name into the action bar. Back always finishes the
 * activity, and activity results are forwarded to the AndroidCamera resolved from TinyIoC.
 */
using Android.App;
using Android.Content;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Database.PrivateProperty.Properties;
using QuameFen.Shared.Core.Models.PrivateProperty.Properties;
using QuameFen.Shared.Droid.Integration.Camera;
using System;
using System.Text;
using System.Threading.Tasks;
using TinyIoC;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail
{
    /// <summary>
    /// Screen that shows the categories of the current lot.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerCategoryActivity : BaseFragmentActivity
    {

        public RangerCategoryActivity() : base()
        {

        }

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerCategoryActivity:UfInitializeScreen]");

            SetContentView(global::Shared.Droid.Resource.Layout.ranger_pp_lotdetail_category_activity);

        }

        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerCategoryActivity:UfPopulateScreen]");

            //
            // Set title bar with lot name
            //
            PropertyModel oPropertyModel = new PropertyModel();
            Lot oLot = await oPropertyModel.GetLot();
            // The title changes only when the lot exists and has a non-empty name. For example, a
            // lot named "North 4" gives the resource string followed by " - North 4". Otherwise
            // the action bar keeps whatever title it already had.
            if(oLot != null && oLot.Name != null && oLot.Name.Length > 0)
            {
                ActionBar.Title = Resources.GetString(global::Shared.Droid.Resource.String.ranger_pp_lotdetail_category_activity_title) + " - " + oLot.Name;
            }
        }


        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerCategoryActivity:UfPauseScreen]");

        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerCategoryActivity:UfCleanupScreen]");

            // No Op
        }


        /// <summary>
        /// As a special case for this screen, we will always finish the activity.
        /// </summary>
        public override void OnBackPressed()
        {
            // Finish is called without the base handler, so back closes this activity outright.
            Finish();
        }

 

        protected override void OnActivityResult(int iRequestCode, Result oResultCode, Intent data)
        {
            bool bHandled = false;

            Logger.Trace("[RangerCategoryActivity:OnActivityResult] iRequestCode=" + iRequestCode);
            Logger.Trace("[RangerCategoryActivity:OnActivityResult] oResultCode=" + oResultCode + "  (OK=" + ((int)Result.Ok) + ", Canceled=" + ((int)Result.Canceled) + ")");

            // The base handler runs first, then the camera gets a chance to claim the result by
            // its request code.
            base.OnActivityResult(iRequestCode, oResultCode, data);

            AndroidCamera oCamera = TinyIoC.TinyIoCContainer.Current.Resolve<AndroidCamera>();
            if(oCamera != null)
            {
                // bHandled is only logged; a result the camera does not claim is not passed on
                // anywhere else here.
                bHandled = oCamera.OnActivityResult(iRequestCode, oResultCode, data);
            }
            Logger.Trace("[RangerCategoryActivity:OnActivityResult] bHandled=" + bHandled);
        }

    }
}
