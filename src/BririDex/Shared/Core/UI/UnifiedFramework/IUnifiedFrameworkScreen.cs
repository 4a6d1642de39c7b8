/*
 * Android screen lifecycle hooks: initialize from a Bundle, populate and refresh asynchronously,
 * pause, and clean up.
 */
namespace BririDex.Shared.Core.UI.UnifiedFramework
{
	using System.Threading.Tasks;
	using Android.Content;
	using Android.OS;

	public interface IUnifiedFrameworkScreen
	{
		void UfInitializeScreen (Bundle oBundle);

		Task UfPopulateScreen ();

		void UfPauseScreen ();

		void UfCleanupScreen ();

		Task UfRefreshScreen ();
	}
}
