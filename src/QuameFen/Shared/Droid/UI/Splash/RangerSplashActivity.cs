using System;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Widget;
using Android.OS;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.App;
using QuameFen.Shared.Core.Models.Session;
using System.Threading.Tasks;

namespace QuameFen.Shared.Droid.UI.Splash
{
	/// <summary>
	/// Subclasses decide where to go next by overriding HandleAlreadyLoggedIn and
	/// HandleNotLoggedIn.
	/// </summary>
	public class RangerSplashActivity
		: BaseFragmentActivity
	{
		public RangerSplashActivity ()
		{
		}


		public override void UfInitializeScreen(Bundle oBundle) {
			Logger.Trace("[RangerSplashActivity:UfInitializeScreen]");
			// GetType gives the runtime subclass, not RangerSplashActivity itself.
			RangerSplashActivity.HomeActivity = this.GetType ();

			if (this.Application is BaseApplication) {
				((BaseApplication)this.Application).IsRootActivityInitialized = true;
			}

			// Loads our first real page, the splash!
			SetContentView (global::Shared.Droid.Resource.Layout.ranger_splash_activity);
		}

		public async override Task UfPopulateScreen() {
			Logger.Trace ("[RangerSplashActivity:UfPopulateScreen]");
			string sVersionExtra = "TEST";
			PackageInfo oPackageInfo = PackageManager.GetPackageInfo (this.PackageName, 0);
			string sVersion = oPackageInfo.VersionName;

			TextView oTextView = FindViewById<TextView> (global::Shared.Droid.Resource.Id.splash_version_text);
			if (oTextView != null) {
				oTextView.Text = GetString (global::Shared.Droid.Resource.String.ranger_general_version_prefix) + sVersion + " " + sVersionExtra;
			}

			// The delay and the session check run on a thread-pool thread, keeping the UI thread
			// free, so the overrides also run off the UI thread.
			ThreadPool.QueueUserWorkItem (new WaitCallback (RunInThread));
		}

		public override void UfPauseScreen() {
			Logger.Trace ("[RangerSplashActivity:UfPauseScreen]");
		}

		public override void UfCleanupScreen() {
			Logger.Trace ("[RangerSplashActivity:UfCleanupScreen]");
		}

		/// <summary>
		/// checks to see if the user is already logged in, if yes, route to the landing page
		/// otherwise route to the login page
		/// </summary>
		protected async Task CheckLogin() {
			// The pause of 2500 ms keeps the splash visible before routing.
			await Task.Delay (2500);

			SessionModel oSession = new SessionModel ();
			bool bLoggedIn = await oSession.CheckLogin ();
			if (bLoggedIn) {
				// already logged in
				await HandleAlreadyLoggedIn();
			}
			else {
				// not logged in, route to login screen
				await HandleNotLoggedIn();
			}
			// Finish runs after either branch, so Back never returns to the splash.
			Finish ();
		}

		/// <summary>
		/// Used by all inheriting UI specific splash activities to control navigation
		/// after session validation
		/// </summary>
		protected virtual async Task HandleAlreadyLoggedIn() {
			Logger.Trace ("[RangerSplashActivity:HandleAlreadyLoggedIn] Logged In");
		}

		/// <summary>
		/// Used by all inheriting UI specific splash activities to control navigation
		/// after session validation
		/// </summary>
		protected virtual async Task HandleNotLoggedIn() {
			Logger.Trace ("[RangerSplashActivity:HandleNotLoggedIn] NOT Logged In");
		}

		/// <summary>
		/// WaitCallback needs a void method, so this is async void, and an exception from
		/// CheckLogin, which no caller would see, is logged here.
		/// </summary>
		private async void RunInThread(object o) {
			try {
				await CheckLogin ();
			}
			catch (Exception oException) {
				Logger.Trace ("[RangerSplashActivity:RunInThread] " + oException);
			}
		}
	}
}
