/*
 * Hosts the app-alert screen. On initialization it sets the action bar title from the app-name
 * string and inflates the alerts list layout. The populate, pause and cleanup hooks only write
 * trace entries.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;

using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.AppAlerts
{
    /// <summary>
    /// Declaring orientation and screen-size changes here makes Android hand rotations to the
    /// running activity instead of destroying and recreating it.
    /// </summary>
    [Activity(Label = "@string/ranger_general_app_name", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class RangerAppAlertsActivity : BaseFragmentActivity
    {
        public RangerAppAlertsActivity()
        {
        }

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerAppAlertsActivity:UfInitializeScreen]");
            ActionBar.Title = Resources.GetString(Resource.String.ranger_general_app_name);
            SetContentView(Resource.Layout.ranger_appalerts_list_activity);
        }

        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerAppAlertsActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerAppAlertsActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerAppAlertsActivity:UfCleanupScreen]");
        }
    }
}
