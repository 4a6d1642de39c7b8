/*
 * Defines the logout screen activity, whose hooks override those of the base fragment activity.
 * Initialization sets the title and layout, then reads a forced-logout flag from the launching
 * intent and traces it. The other hooks only write trace lines. Back presses are routed through
 * the base class's up-navigation.
 */
using System;
using System.Text;

using System.Threading.Tasks;

using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Droid.UI.Logout
{
    /// <summary>
    /// Listing orientation and screen-size changes makes Android deliver rotations to the running
    /// activity rather than recreating it.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerLogoutActivity : BririDex.Shared.Droid.UI.BaseFragmentActivity
    {
        /// <summary>
        /// Key of the boolean extra read during initialization; callers set it on the launching
        /// intent.
        /// </summary>
        public const String INTENT_FORCED_LOGOUT = "ForcedLogout";        

        public RangerLogoutActivity()
        {
        }

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerLogoutActivity:UfInitializeScreen]");

            this.ActionBar.Title = this.Resources.GetString(global::Shared.Droid.Resource.String.logout_activity_title);

            this.SetContentView(global::Shared.Droid.Resource.Layout.ranger_logout_activity);

            // Yields false when the extra is absent.
            bool bForcedLogout = this.Intent.GetBooleanExtra(INTENT_FORCED_LOGOUT, false);

            Logger.Trace("[RangerLogoutActivity:UfInitializeScreen] bForcedLogout=" + bForcedLogout);
        }

        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerLogoutActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerLogoutActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerLogoutActivity:UfCleanupScreen]");
        }

        public override void OnBackPressed()
        {
            // Replaces the default back behavior with the base class's up-navigation using the
            // Exit type.
            this.NavigateUp(BririDex.Shared.Droid.UI.BaseFragmentActivity.NavigateUpTypeEnum.Exit);
        }
    }
}
