/*
 * Platform hook that sends one text message to a list of recipients and returns a boolean.
 */
namespace BririDex.Shared.Core.DeviceServices
{
	using System.Collections.Generic;

	public interface IPlatformSMS
	{
		bool SendSMS (List<string> oRecipients, string sMessage);
	}
}
