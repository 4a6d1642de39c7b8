/*
 * Routes the Android fragment lifecycle into a form pattern. OnCreateView builds the view through
 * UfPrepareForm. OnViewCreated runs UfInitializeForm once per view and registers with a
 * BaseFragmentActivity host for refresh. OnResume awaits UfPopulateForm. OnDestroyView unregisters
 * and clears the initialized flag so the next view is set up again. Menu, keyboard Go and text
 * helpers are virtual hooks that derived fragments override.
 */
using System;
using System.Threading.Tasks;

using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using Android.Support.V4.App;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.EventLimiter;
using BririDex.Shared.Core.UI.UnifiedFramework;

namespace BririDex.Shared.Droid.UI
{
	public abstract class BaseFragment : Fragment, IUnifiedFrameworkForm
	{
		/// <summary>
		/// Created in OnCreate with a 600 ms window, so it is null until OnCreate has run.
		/// </summary>
		protected EventLimiter	EventLimiter { get; private set; }

		protected const int		MENU_NONE = 0;
		/// <summary>
		/// True from the first OnViewCreated until OnDestroyView, so setup runs once per view
		/// instance.
		/// </summary>
		protected bool			m_bInitialized;

		protected BaseFragment()
			: base()
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			Logger.Trace("[BaseFragment:OnCreate]");

			EventLimiter = new EventLimiter(new TimeSpan(0, 0, 0, 0, 600));

			// Read once at create time, so later changes in HasActionBarMenu do not update the
			// menu flag.
			HasOptionsMenu = HasActionBarMenu();

			base.OnCreate(savedInstanceState);
		}

		/// <summary>
		/// The method returns to Android at the first await, so population may finish after
		/// OnResume has returned.
		/// </summary>
		public override async void OnResume()
		{
			Logger.Trace("[BaseFragment:OnResume]");

			base.OnResume();

			await UfPopulateForm();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			Logger.Trace ("[BaseFragment:OnCreateView]");
			// The base UfPrepareForm returns null, so a derived fragment must override it to show
			// any view.
			return UfPrepareForm(inflater, container, savedInstanceState);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			Logger.Trace("[BaseFragment:OnViewCreated]");

			base.OnViewCreated(view, savedInstanceState);

			// One-time initialization of the view items handled here
			if (m_bInitialized == false)
			{
				// With any other host activity, registration is skipped but initialization still
				// runs.
				BaseFragmentActivity oActivity = this.Activity as BaseFragmentActivity;
				if (oActivity != null)
				{
					bool bRegisteredForRefresh = oActivity.RegisterFragmentForRefresh(this);
					Logger.Trace("[BaseFragment:OnViewCreated] bRegisteredForRefresh=" + bRegisteredForRefresh);
				}

				// Fragment view is being created, call the overriden version
				// of UfInitializeForm - only overriden in derived classes
				UfInitializeForm(view, savedInstanceState);

				m_bInitialized = true;
			}

			Logger.Trace("[BaseFragment:OnViewCreated] Complete");
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			Logger.Trace("[BaseFragment:OnCreateOptionsMenu]");

			// Both hooks must agree. For example, HasActionBarMenu true with GetActionBarMenu
			// returning MENU_NONE (0) falls through to the base menu.
			if (HasActionBarMenu() == true && GetActionBarMenu() != MENU_NONE)
			{
				// Add your menu entries here
				inflater.Inflate(GetActionBarMenu(), menu);
			}
			else
			{
				base.OnCreateOptionsMenu(menu, inflater);
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			Logger.Trace("[BaseFragment:OnOptionsItemSelected]");

			// A true result consumes the selection; otherwise the base fragment handles it.
			if (HandleActionBarMenu(item) == true)
				return true;

			return base.OnOptionsItemSelected(item);
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();

			Logger.Trace("[BaseFragment:OnDestroyView] View must be reinitiailized to be reused");

			BaseFragmentActivity oActivity = this.Activity as BaseFragmentActivity;
			if (oActivity != null)
			{
				bool bUnregisteredForRefresh = oActivity.UnregisterFragmentForRefresh(this);
				Logger.Trace("[BaseFragment:OnDestroyView] bUnregisteredForRefresh=" + bUnregisteredForRefresh);
			}

			// Reset so that a recreated view runs UfInitializeForm and registration again.
			m_bInitialized = false;
		}

        protected virtual bool HasActionBarMenu()
        {
            return false;
        }

        protected virtual int GetActionBarMenu()
        {
            return MENU_NONE;
        }

        protected virtual bool HandleActionBarMenu(IMenuItem oItem)
        {
            return false;
        }

		public virtual View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace("[BaseFragment:UfPrepareForm]");
			return null;
		}			

		public virtual void UfInitializeForm(View oView, Bundle oBundle)
		{
			Logger.Trace("[BaseFragment:UfInitializeForm]");
		}

		public virtual async Task UfPopulateForm()
		{
			Logger.Trace("[BaseFragment:UfPopulateForm]");
		}			

		public virtual async Task UfRefreshForm()
		{
			// By default a refresh simply repopulates the form.
			Logger.Trace("[BaseFragment:UfRefreshForm]");
			await UfPopulateForm();
		}			

		protected void HandleEditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			Logger.Trace("[BaseFragment:HandleEditorAction] e.ActionId=" + e.ActionId);

			// Leaving Handled false lets default editor processing continue. Only ImeAction.Go
			// hides the keyboard and calls KeyboardGo.
			e.Handled = false;

			if (e.ActionId == ImeAction.Go)
			{
				Logger.Trace("[BaseFragment:HandleEditorAction] Send!");

				EditText oText = sender as EditText;
				InputMethodManager oManager = 
					(InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
				oManager.HideSoftInputFromWindow(oText.WindowToken, HideSoftInputFlags.None);

				KeyboardGo(oText);
			}
		}

		protected virtual void KeyboardGo(View oView)
		{
			Logger.Trace("[BaseFragment:KeyboardGo]");
			// Override in derived class if linking keyboard GO to ActionButton works
		}

		/// <summary>
		/// A new utilities object is made for each helper call; override this to supply a different
		/// implementation.
		/// </summary>
		protected virtual BaseUiUtilities GetUtilities()
		{
			return new BaseUiUtilities();
		}

		protected string GetTextViewValue(int iResourceID, string sDefault)
		{
			// Looks the resource up inside the fragment's current View.
			return GetUtilities().GetTextViewValue(this.View, iResourceID, sDefault);
		}

		protected bool SetTextViewValue(int iResourceID, string sValue)
		{
			return GetUtilities().SetTextViewValue(this.View, iResourceID, sValue);
		}

		protected int ClearEditTextValues(ViewGroup oRootView)
		{
			return GetUtilities().ClearEditTextValues(oRootView);
		}

		protected bool HideKeyboard()
		{
			return GetUtilities().HideKeyboard(Activity);
		}

	}
}
