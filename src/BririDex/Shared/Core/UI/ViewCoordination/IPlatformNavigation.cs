/*
 * Single hook that turns backward navigation on or off and returns a boolean.
 */
namespace BririDex.Shared.Core.UI.ViewCoordination
{
	public interface IPlatformNavigation
	{
		bool EnableBackwardkNavigation (bool bEnabled);
	}
}
