/*
 * Maps a web-service error code to a UI reaction: the closed-session code sends the user to the
 * logout screen with a forced-logout flag, and any other code is reported as unhandled.
 */
using Android.App;
using Android.Content;

using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.Models.Types;
using QuameFen.Shared.Droid.UI.Logout;

namespace QuameFen.Shared.Droid.UI.Common
{
	public class RangerWebServiceErrorHandler
	{
		public const int ERROR_SESSION_CLOSED = -100;

		public RangerWebServiceErrorHandler ()
		{
		}

		public static bool Handled(Activity oActivity, int iErrorCode)
		{
			bool bHandled = false;

			Logger.Trace ("[RangerWebServiceErrorHandler:Handled] iErrorCode=" + iErrorCode);

			if (iErrorCode == ERROR_SESSION_CLOSED) {
				
				// With no activity, nothing starts and false is returned even for the session
				// code; true means the logout was queued on the UI thread, not that it has already
				// run.
				if (oActivity != null) {
					
					oActivity.RunOnUiThread (() => {
						var oIntent = new Intent (oActivity, typeof(RangerLogoutActivity));
						oIntent.PutExtra ("ForcedLogout", true);
						oActivity.StartActivity (oIntent);

					});

					bHandled = true;
				}
			}

			return bHandled;
		}
	}
}
