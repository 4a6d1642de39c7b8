/*
 * Opens the phone's dialer with the number already filled in, through an ACTION_DIAL intent with a
 * tel: URI. The user still has to press call, and the method returns whether the launch call
 * succeeded.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Net;

using BririDex.Shared.Core.Diagnostics;


// ================================================================================================
namespace BririDex.Shared.Droid.DeviceServices
{
	public class AndroidPhone : Core.DeviceServices.IPlatformPhone 
	{

		// --------------------------------------------------------------------------------
		/// <summary>
		/// AndroidPhone
		/// </summary>
		public AndroidPhone()
		{
			Logger.Trace( "[AndroidPhone:AndroidPhone]");
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// Dial
		/// </summary>
		// [CL->L]
		public bool Dial( string sPhoneNumber)
		{
			bool bSuccess = false;

			try 
			{
				// The number goes into the URI as given, so "555 0100" becomes "tel:555 0100"; a
				// null number gives "tel:".
				Android.Net.Uri oPhoneURI = Android.Net.Uri.Parse( string.Format( "tel:{0}", sPhoneNumber));
				var oPhoneIntent = new Intent( Intent.ActionDial, oPhoneURI); 
				// NewTask is needed because the launch comes from Application.Context rather than
				// from an activity.
				oPhoneIntent.SetFlags( ActivityFlags.NewTask);
				
				Application.Context.StartActivity( oPhoneIntent); 
				
				bSuccess = true;
			}
			catch (Exception E)
			{
				Logger.Trace( "[AndroidPhone:Dial] EXCEPTION E=" + E);
			}
			
			Logger.Trace( "[AndroidPhone:Dial] bSuccess=" + bSuccess);
			return bSuccess;
		}
	}  // class
} // namespace
