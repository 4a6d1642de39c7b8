/*
 * Hosts a violation-location map screen: `UfInitializeScreen` sets the action bar title and
 * inflates the layout, and the other lifecycle hooks only write trace lines.
 */
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Content.PM;

using BririDex.Shared.Core.Diagnostics;

using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationLocation
{
    /// <summary>
    /// Because the activity declares that it handles orientation and screen-size changes itself,
    /// rotating the device keeps this instance instead of recreating it.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_violation_location_label", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class RangerViolationLocationMapActivity : BaseFragmentActivity
    {
        #region Constructors
        public RangerViolationLocationMapActivity() : base()
		{
        }
        #endregion

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerViolationLocationMapActivity:UfInitializeScreen]");

            // This replaces the label from the attribute with the general app name once the screen
            // is initialized.
            this.ActionBar.Title = this.Resources.GetString(global::Shared.Droid.Resource.String.ranger_general_app_name);
            this.SetContentView(global::Shared.Droid.Resource.Layout.ranger_pp_violationdetail_violationlocation_map_activity);
        }

        /// <summary>
        /// Nothing is loaded here, so the returned task completes as soon as the trace line is
        /// written.
        /// </summary>
        public async override Task UfPopulateScreen()
        {
            Logger.Trace("[RangerViolationLocationMapActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerViolationLocationMapActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerViolationLocationMapActivity:UfCleanupScreen]");
        }
    }
}
