/*
 * Android form hooks: build the View from an inflater, container and Bundle, initialize that View,
 * then populate and refresh it asynchronously.
 */
namespace BririDex.Shared.Core.UI.UnifiedFramework
{
	using System.Threading.Tasks;
	using Android.OS;
	using Android.Views;

	public interface IUnifiedFrameworkForm
	{
		View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle);

		void UfInitializeForm (View oView, Bundle oBundle);

		Task UfPopulateForm ();

		Task UfRefreshForm ();
	}
}
