/*
 * Shows an Android activity titled with the app name and laid out from
 * ranger_appevents_list_activity. UfInitializeScreen sets the title and the content view, and the
 * other Uf overrides only trace their calls.
 */
namespace QuameFen.Shared.Droid.UI.AppEvents
{
    using System.Diagnostics;
    using System.Threading.Tasks;

    using Android.App;
    using Android.Content.PM;
    using Android.OS;

    using BririDex.Shared.Core.Diagnostics;
    using BririDex.Shared.Droid.UI;

    using global::Shared.Droid;

    /// <summary>
    /// Listing Orientation and ScreenSize in ConfigurationChanges tells Android not to recreate the
    /// activity when the device rotates or is resized.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
         Label = "@string/ranger_general_app_name")]
    public class RangerAppEventsActivity : BaseFragmentActivity
    {
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerAppEventsActivity:UfInitializeScreen]");

            // The title is set before the content view is loaded.
            ActionBar.Title = Resources.GetString(Resource.String.ranger_general_app_name);
            SetContentView(Resource.Layout.ranger_appevents_list_activity);
        }

        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerAppEventsActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerAppEventsActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerAppEventsActivity:UfCleanupScreen]");
        }
    }
}
