/*
 * Single application-level initialization hook that returns a boolean.
 */
namespace BririDex.Shared.Core.UI.UnifiedFramework
{
	public interface IUnifiedFrameworkApplication
	{
		bool UfInitializeApplication ();
	}
}
