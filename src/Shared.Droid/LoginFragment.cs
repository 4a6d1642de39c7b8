using Android.Content;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Models.Session.Credentials;
using QuameFen.Shared.Droid.UI.Login;
using Logger = BririDex.Shared.Core.Diagnostics.Logger;

namespace Shared.Droid
{
	/// <summary>
	/// The Login screen of this app: it logs in as the private-property client, and its Settings
	/// menu opens the app's preferences.
	/// </summary>
	public class LoginFragment : RangerLoginFragment
	{
		public LoginFragment()
		{
			ClientType = SessionClientType.PrivateProperty;
			// rangers and tow drivers both log in here: the user/driver row is shown
			LoginType = LoginViewType.ContentUser;
		}

		protected override bool HandleActionBarMenuSettings()
		{
			Logger.Trace( "[LoginFragment:HandleActionBarMenuSettings]" );

			Intent oIntent = new Intent( Activity, typeof( BasePreferenceActivity ) );
			oIntent.PutExtra( BasePreferenceActivity.INTENT_PARAMETER_TITLE_RESOURCE_ID, Resource.String.ranger_general_app_name );
			oIntent.PutExtra( BasePreferenceActivity.INTENT_PARAMETER_PREFERENCE_RESOURCE_ID, Resource.Xml.preferences );
			StartActivity( oIntent );
			return true;
		}
	}
}
