/*
 * Opens a messaging app addressed to the first recipient, with the message text filled in, through
 * an ACTION_SENDTO intent with an smsto: URI. It returns true only when there was at least one
 * recipient and the launch did not throw.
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
	public class AndroidSMS : Core.DeviceServices.IPlatformSMS 
	{

		// --------------------------------------------------------------------------------
		/// <summary>
		/// AndroidSMS
		/// </summary>
		public AndroidSMS()
		{
			Logger.Trace( "[AndroidSMS:AndroidSMS]");
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// SendSMS
		/// </summary>
		// [CL->L]
		public bool SendSMS( List<string> oRecipients, string sMessage)
		{
			bool bSuccess = false;

			Logger.Trace( "[AndroidSMS:SendSMS]");

			try
			{
				// A null list skips the launch entirely, so the method returns false without any
				// exception being logged.
				if (oRecipients != null)
				{
					// Only oRecipients[0] is used; with three recipients, the other two are
					// ignored after this warning.
					if (oRecipients.Count > 1)
					{
						Logger.Trace( "[AndroidSMS:SendSMS] WARNING - Current implementation only supports one recipient");
					}

					// An empty list also falls through to a false result.
					if (oRecipients.Count > 0)
					{
						Android.Net.Uri oURI = Android.Net.Uri.Parse( 
							@"smsto:" + StringUtilities.ForceString( oRecipients[0]));

						var oSMSIntent = new Intent( Intent.ActionSendto, oURI); 
						// "sms_body" is the extra key that messaging apps read to prefill the
						// message text.
						oSMSIntent.PutExtra( "sms_body", StringUtilities.ForceString( sMessage)); 
						oSMSIntent.SetFlags( ActivityFlags.NewTask);
						
						Application.Context.StartActivity( oSMSIntent); 
						
						bSuccess = true;
					}
				}
			}
			catch (Exception E)
			{
				Logger.Trace( "[AndroidSMS:SendSMS] EXCEPTION E=" + E);
			}
			
			Logger.Trace( "[AndroidSMS:SendSMS] bSuccess=" + bSuccess);
			return bSuccess;
		}
	}  // class
} // namespace
