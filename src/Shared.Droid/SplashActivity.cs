/*
 * Picks the first screen after the splash. The base splash calls one of these two overrides, which
 * start the main menu when a session is already logged in and the login screen otherwise.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using QuameFen.Shared.Droid.UI.Login;
using QuameFen.Shared.Droid.UI.Main;
using QuameFen.Shared.Droid.UI.Splash;
using Logger = BririDex.Shared.Core.Diagnostics.Logger;

namespace Shared.Droid
{
	/// <summary>
	/// The launcher: after the splash, a logged-in session goes to Main, otherwise to Login.
	/// </summary>
	[Activity(Label = "@string/ranger_general_app_name", MainLauncher = true)]
	public class SplashActivity : RangerSplashActivity
	{
		/// <summary>
		/// Nothing here is awaited, so each task completes once StartActivity returns.
		/// </summary>
		protected override async Task HandleAlreadyLoggedIn()
		{
			Logger.Trace( "[SplashActivity:HandleAlreadyLoggedIn]" );
			StartActivity( new Intent( this, typeof( RangerMainActivity ) ) );
		}

		protected override async Task HandleNotLoggedIn()
		{
			Logger.Trace( "[SplashActivity:HandleNotLoggedIn]" );
			StartActivity( new Intent( this, typeof( RangerLoginActivity ) ) );
		}
	}
}
