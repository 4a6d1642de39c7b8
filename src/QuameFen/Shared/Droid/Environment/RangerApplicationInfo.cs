/*
 * Supplies app-specific names from Android string resources, with a fixed host system, to the
 * shared Android application info.
 */
using Android.Content;
using BririDex.Shared.Droid.Environment;

namespace QuameFen.Shared.Droid.Environment
{
	public class RangerApplicationInfo : AndroidApplicationInfo
	{
		public RangerApplicationInfo( Context oContext ) :
			base( oContext )
		{
			// The constructor reads these resources from the Context it is given, so that Context
			// must be able to resolve this resource set.
			AppShortName = oContext.GetString( global::Shared.Droid.Resource.String.ranger_general_app_shortname );
			CompanyName = oContext.GetString( global::Shared.Droid.Resource.String.ranger_general_company_name );
			CompanyShortName = oContext.GetString( global::Shared.Droid.Resource.String.ranger_general_company_shortname );

			// Fixed in code, not read from resources.
			HostSystem = "TEST";
		}
	}
}
