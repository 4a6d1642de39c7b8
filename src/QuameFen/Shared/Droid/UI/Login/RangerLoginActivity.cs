/*
 * Serves as the login screen activity, built on the base fragment activity's Uf lifecycle hooks.
 * Initialization sets the action bar title from a string resource, records this activity's own
 * type as HomeActivity, marks the application's root activity as initialized when the application
 * is a BaseApplication, and then inflates the login layout. The populate, pause and cleanup hooks
 * only write trace messages.
 */
using System;
using System.Threading.Tasks;

using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;


using Newtonsoft.Json;
using BririDex.Shared.Droid.UI;

using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.Login
{    
    /// <summary>
    /// Listing Orientation and ScreenSize as handled configuration changes stops Android from
    /// recreating this activity when the device rotates.
    /// </summary>
    [Android.App.Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerLoginActivity : BaseFragmentActivity
    {
        public RangerLoginActivity() : base()
        {                        
        }

        #region Class properties

        #endregion

        #region Common activity methods

        public override void UfInitializeScreen(Bundle oBundle)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[LoginActivity:UfInitializeScreen]");

            this.ActionBar.Title = this.Resources.GetString(
                                        Resource.String.ranger_login_activity_title);

            // GetType returns the runtime type, so a subclass of this activity records itself here
            // rather than RangerLoginActivity.
            HomeActivity = this.GetType();

            // The type check guards the cast, so the flag is set only when the application derives
            // from BaseApplication.
            if (this.Application is BririDex.Shared.Droid.App.BaseApplication)
            {
                ((BririDex.Shared.Droid.App.BaseApplication)this.Application).
                                        IsRootActivityInitialized = true;
            }

            SetContentView(Resource.Layout.ranger_login_activity);
        }

        public override async Task UfPopulateScreen()
        {
            // Any exception in this block is logged with its message and is not rethrown.
            try
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace(
                                            "[RangerLoginActivity:UfPopulateScreen]");
            }
            catch (Exception exp)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace(
                        "[RangerLoginActivity:UfPopulateScreen] ERROR = " +
                        exp.Message);
            }
        }

        public override void UfPauseScreen()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace(
                                            "[RangerLoginActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace(
                                            "[RangerLoginActivity:UfCleanupScreen]");
        }
        #endregion

    }
}
