/*
 * Launches map apps from either coordinates or address parts. ShowMap builds geo: URIs that any
 * installed map app can handle. ShowNavigation builds google.navigation: URIs and passes them to
 * LaunchGoogleNavigation, which pins the intent to the Google Maps package. Every method catches
 * and logs exceptions and returns true only when StartActivity returned normally.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;


// ================================================================================================
namespace BririDex.Shared.Droid.DeviceServices
{
	public class AndroidMap : Core.DeviceServices.IPlatformMap 
	{

		// --------------------------------------------------------------------------------
		/// <summary>
		/// AndroidMap
		/// </summary>
		public AndroidMap()
		{
			Logger.Trace( "[AndroidMap:AndroidMap]");
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// ShowMap
		/// </summary>
		// [CL->L]
		public bool ShowMap( string sLatitude, string sLongitude)
		{
			bool bSuccess = false;

			try 
			{
				// Coordinates are inserted unescaped: "45.5" and "-122.6" give "geo:45.5,-122.6".
				// A null argument formats as empty, which gives "geo:,".
				Android.Net.Uri oGeoURI = Android.Net.Uri.Parse( string.Format( "geo:{0},{1}", sLatitude, sLongitude));
				var oMapIntent = new Intent( Intent.ActionView, oGeoURI); 
				oMapIntent.SetFlags( ActivityFlags.NewTask);
				
				Application.Context.StartActivity( oMapIntent); 

				bSuccess = true;
			}
			catch (Exception E)
			{
				Logger.Trace( "[AndroidMap:ShowMap:1] EXEPTION E=" + E);
			}

			Logger.Trace( "[AndroidMap:ShowMap:1] bSuccess=" + bSuccess);
			return bSuccess;
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// ShowMap
		/// </summary>
		// [CL->L]
		public bool ShowMap( string sStreet, string sCity, string sState, string sZIP)
		{
			bool bSuccess = false;
			
			// The address is trimmed, joined and fully percent-encoded. For example, "1 Main St ",
			// "Springfield", "IL", "62701" becomes
			// "geo:0,0?q=1%20Main%20St%2C%20Springfield%2C%20IL%2062701", where the 0,0 point with
			// a q query asks the map app to search rather than show a fixed point.
			try 
			{
				// ----- Normalize It -----------
				string sAddress = string.Format( 
					"{0}, {1}, {2} {3}", 
					StringUtilities.ForceString( sStreet).Trim(), 
					StringUtilities.ForceString( sCity).Trim(), 
					StringUtilities.ForceString( sState).Trim(), 
					StringUtilities.ForceString( sZIP).Trim());

				// ----- Escape That HTML URL Encoded Shiz -------
				Android.Net.Uri oGeoURI = Android.Net.Uri.Parse( string.Format( "geo:0,0?q={0}", System.Uri.EscapeDataString( sAddress)));
				var oMapIntent = new Intent( Intent.ActionView, oGeoURI); 
				// NewTask is needed because the launch comes from Application.Context rather than
				// from an activity.
				oMapIntent.SetFlags( ActivityFlags.NewTask);
				
				Application.Context.StartActivity( oMapIntent); 
				
				bSuccess = true;
			}
			catch (Exception E)
			{
				Logger.Trace( "[AndroidMap:ShowMap:2] EXEPTION E=" + E);
			}
			
			Logger.Trace( "[AndroidMap:ShowMap:2] bSuccess=" + bSuccess);
			return bSuccess;
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// ShowNavigation
		/// </summary>
		// [CL->L]
		public bool ShowNavigation( string sLatitude, string sLongitude)
		{
			Logger.Trace( "[AndroidMap:ShowNavigation:1]");

			// Launch the Maps application and Navigate from current location (chosen my Map App)
			return LaunchGoogleNavigation( string.Format(
				"google.navigation:q={0},{1}", sLatitude, sLongitude));
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// ShowNavigation
		/// </summary>
		// [CL->L]
		public bool ShowNavigation( string sStreet, string sCity, string sState, string sZIP)
		{
			Logger.Trace( "[AndroidMap:ShowNavigation:1]");

			// Launch the Maps application and Navigate from current location (chosen by Map App)
			return LaunchGoogleNavigation( string.Format(
				"google.navigation:q={0},{1}+{2}+{3}",
				System.Uri.EscapeDataString( StringUtilities.ForceString( sStreet)),
				System.Uri.EscapeDataString( StringUtilities.ForceString( sCity)),
				System.Uri.EscapeDataString( StringUtilities.ForceString( sState)),
				System.Uri.EscapeDataString( StringUtilities.ForceString( sZIP))));
		}


		// =================================================================================
		#region Protected Methods

		// --------------------------------------------------------------------------------
		/// <summary>
		/// LaunchGoogleNavigation
		/// </summary>
		protected bool LaunchGoogleNavigation( string sQuery)
		{
			bool bSuccess = false;

			try 
			{
				var uri = Android.Net.Uri.Parse( sQuery);

				var oIntent = new Intent( Intent.ActionView, uri);
				// Limiting the intent to the Google Maps package means StartActivity throws when
				// that app is missing; the catch below then makes the result false.
				oIntent.SetPackage( "com.google.android.apps.maps");
				// AddFlags ORs NewTask into any existing flags, while the other methods use
				// SetFlags, which replaces them; on a new intent both have the same effect.
				oIntent.AddFlags( ActivityFlags.NewTask);

				Application.Context.StartActivity( oIntent);

				bSuccess = true;
			}
			catch (Exception E)
			{
				Logger.Trace( "[AndroidMap:LaunchGoogleNavigation] EXCEPTION E=" + E);
			}
			
			Logger.Trace( "[AndroidMap:LaunchGoogleNavigation] bSuccess=" + bSuccess);
			return bSuccess;
		}
		#endregion  // Protected Methods
	}
}
