/*
 * Platform hook that sends one email to a list of recipients and returns a boolean.
 */
namespace BririDex.Shared.Core.DeviceServices
{
	using System.Collections.Generic;

	public interface IPlatformEmail
	{
		bool SendEmail (List<string> sRecipients, string sSubject, string sBody);
	}
}
