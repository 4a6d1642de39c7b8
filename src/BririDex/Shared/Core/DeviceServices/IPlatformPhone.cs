/*
 * Platform hook that dials a phone number given as a string and returns a boolean.
 */
namespace BririDex.Shared.Core.DeviceServices
{
	public interface IPlatformPhone
	{
		bool Dial (string sPhoneNumber);
	}
}
