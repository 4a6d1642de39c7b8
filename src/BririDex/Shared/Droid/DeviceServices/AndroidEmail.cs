/*
 * Opens the user's mail composer with recipients, subject and body filled in, by starting an
 * ACTION_SEND intent from the application context. It returns whether that launch went through
 * without an exception; it does not report whether a mail was actually sent.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;


// ================================================================================================
namespace BririDex.Shared.Droid.DeviceServices
{
	public class AndroidEmail : Core.DeviceServices.IPlatformEmail 
	{

		// --------------------------------------------------------------------------------
		/// <summary>
		/// AndroidEmail
		/// </summary>
		public AndroidEmail()
		{
			Logger.Trace( "[AndroidEmail:AndroidEmail]");
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// SendEmail
		/// </summary>
		// [CL->L]
		public bool SendEmail( List<string> sRecipients, string sSubject, string sBody)
		{
			bool bSuccess = false;

			Logger.Trace( "[AndroidEmail:SendEmail]");

			try
			{
				var oEmailIntent = new Intent( Intent.ActionSend); 
				// The message/rfc822 MIME type narrows the app chooser to email clients rather
				// than every share target.
				oEmailIntent.SetType("message/rfc822"); 
				// A null recipient list throws here; the catch below turns that into a false
				// result.
				oEmailIntent.PutExtra( Intent.ExtraEmail, sRecipients.ToArray()); 
				oEmailIntent.PutExtra( Intent.ExtraSubject, StringUtilities.ForceString( sSubject)); 
				oEmailIntent.PutExtra( Intent.ExtraText, StringUtilities.ForceString( sBody)); 
				// NewTask is needed because the intent is started from Application.Context rather
				// than from an activity.
				oEmailIntent.SetFlags( ActivityFlags.NewTask);

				Application.Context.StartActivity( oEmailIntent); 

				bSuccess = true;
			}
			catch (Exception E)
			{
				Logger.Trace( "[AndroidEmail:SendEmail] EXCEPTION E=" + E);
			}
			
			Logger.Trace( "[AndroidEmail:SendEmail] bSuccess=" + bSuccess);
			return bSuccess;
		}
	}  // class
} // namespace
