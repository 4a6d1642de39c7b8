/*
 * Hosts the app's main screen: the base activity's hooks set the title, record this type as the
 * home activity, flag the application's root activity as initialized and load the layout, while
 * the other hooks only trace.
 */
using Android.App;
using Android.OS;
using System;
using System.Threading.Tasks;
using Android.Support.V4.Widget;
using BririDex.Shared.Droid.App;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.Main
{
	/// <summary>
	/// Implements the main fragment activity.
	/// </summary>
	[Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class RangerMainActivity : BaseFragmentActivity
	{
		public RangerMainActivity ()
		{
		}

		public override void UfInitializeScreen (Bundle oBundle)
		{
			Logger.Trace ("[RangerMainActivity:UfInitializeScreen]");

			this.ActionBar.Title = this.Resources.GetString (Resource.String.ranger_general_app_name);
			// GetType records the runtime type, so a subclass registers itself rather than this
			// class.
			RangerMainActivity.HomeActivity = this.GetType ();

			// The flag is set only when the application derives from BaseApplication.
			if (Application is BaseApplication) {
				((BaseApplication)Application).IsRootActivityInitialized = true;
			}

			SetContentView (Resource.Layout.ranger_main_activity);
		}

		public override async Task UfPopulateScreen ()
		{
			Logger.Trace ("[RangerMainActivity:UfPopulateScreen]");
		}

		public override void UfPauseScreen ()
		{
			Logger.Trace ("[RangerMainActivity:UfPauseScreen]");
		}

		public override void UfCleanupScreen ()
		{
			Logger.Trace ("[RangerMainActivity:UfCleanupScreen]");
		}

		public override void OnBackPressed ()
		{
			// Finishes directly instead of calling the base handler, so Back closes this activity.
			this.Finish ();
		}
	}
}
