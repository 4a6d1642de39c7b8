/*
 * Runs a login screen that gathers either user credentials (username and password) or driver
 * credentials (company, truck, driver and PIN), checks them, and signs in through the session
 * model. UfInitializeForm creates that model and registers five view groups with a coordinator
 * that shows one group at a time; UfPopulateForm and the login steps then rely on that model.
 * PerformLogin remembers the group on screen, switches to the activity indicator and runs
 * LoginExecute on a thread-pool thread. On success the main activity starts and the host activity
 * finishes; on failure the shared web service error handler runs first, and if it does nothing an
 * alert appears and the remembered group comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Session;
using BririDex.Shared.Core.UI.ViewCoordination;
using QuameFen.Shared.Core.Models.Session.Credentials;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.UI.Main;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using Shared.Droid;

using Exception = System.Exception;


namespace QuameFen.Shared.Droid.UI.Login
{
	/// <summary>
	/// Subclasses can set ClientType and LoginType before UfInitializeForm runs; LoginType picks
	/// the first group shown and which radio button starts checked.
	/// </summary>
	public class RangerLoginFragment : BaseFragment
	{
		/// <summary>
		/// Each value names a group registered in UfInitializeForm. The Only variants leave out the
		/// user/driver selection view that ContentDriver and ContentUser include, and Activity
		/// holds just the indicator.
		/// </summary>
		protected enum LoginViewType
		{
			ContentDriver,
			ContentDriverOnly,	// 1
			ContentUser,
			ContentUserOnly,	// 3
			Activity,			// 4
			
		}
		
		// 06/19/12  Add session model. 
		protected SessionModel						m_oSessionModel ;
		/// <summary>
		/// CurrentID holds the group shown last, which GetActionBarMenu and PerformLogin read.
		/// </summary>
		protected ViewCoordinator<LoginViewType>			m_oViewCoordinator = new ViewCoordinator<LoginViewType>();

		/// <summary>
		/// By default the form shows the user-only login, and credentials carry an unknown client
		/// type.
		/// </summary>
		public RangerLoginFragment()
		{
			Logger.Trace("[RangerLoginFragment:RangerLoginFragment]");
			ClientType = SessionClientType.Unknown;
			LoginType  = LoginViewType.ContentUserOnly;  // 3
		}

		/// <summary>
		/// Copied into whichever credential object LoginPrepare builds.
		/// </summary>
		protected SessionClientType ClientType
		{ get; set; }

		// 09/28/18  Use LoginViewType instead of relying on m_oViewCoordinator.CurrentName to prevent hard-coded strings. 
		protected LoginViewType LoginType
		{ get; set; }

		// 09/28/18  Store LoginViewType so that we can restore the login view on failure. 
		private LoginViewType SavedLoginType
		{ get; set; }

		/// <summary>
		/// Stops the company lookup in UfPopulateForm from running more than once for this fragment
		/// instance.
		/// </summary>
		protected bool PopulatedFirstTime
		{ get; set; }

		/// <summary>
		/// Passing false leaves attaching the inflated layout to the container to the caller.
		/// </summary>
		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace("[RangerLoginFragment:UfPrepareForm]");
			return oInflater.Inflate(global::Shared.Droid.Resource.Layout.ranger_login_fragment, oContainer, false);
		}
		
		/// <summary>
		/// The session model is created here, so UfPopulateForm and any login must come after this
		/// method.
		/// </summary>
		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace("[RangerLoginFragment:UfInitializeForm]");

			m_oSessionModel = new SessionModel();
			// 01/25/16  Instead of opening earlier on constructor, we now open the screen after the form is created. 
			m_oSessionModel.UIOpenScreenHandler();
			
			// Only sets the labels on the indicator inside this fragment's view.
			new RangerActivityIndicatorBuilder(View).SetTopLabel("Logging In").SetBottomLabel("Please Wait...");
			// The host activity must be a BaseFragmentActivity; otherwise this cast throws
			// InvalidCastException.
			m_oViewCoordinator.PlatformNavigation   = new AndroidNavigation() { Activity = (BaseFragmentActivity)this.Activity };
			
			View viewContentRadio               = View.FindViewById(global::Shared.Droid.Resource.Id.ranger_login_fragment_content_view            );
			View viewContentUserDriverOnly      = View.FindViewById(global::Shared.Droid.Resource.Id.ranger_login_fragment_content_view_userdriverselection_view); 
			View viewContentUser                = View.FindViewById(global::Shared.Droid.Resource.Id.ranger_login_fragment_content_view_user_view    );	//  ranger_login_content / ranger_login_content_user
			View viewContentDriver              = View.FindViewById(global::Shared.Droid.Resource.Id.ranger_login_fragment_content_view_driver_view  );	//  ranger_login_content / ranger_login_content_driver
			View viewActivity                   = View.FindViewById(global::Shared.Droid.Resource.Id.ranger_shared_activityindicator_main            );

			// Each group lists the views shown for its id. The content view is in all four content
			// groups, so it stays on screen when the radio buttons switch between them.
			m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<LoginViewType>(LoginViewType.ContentDriver, new List<IPlatformView>(){new AndroidView(){View = viewContentRadio}, new AndroidView(){View = viewContentUserDriverOnly}, new AndroidView(){View = viewContentDriver}}, true));
			m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<LoginViewType>(LoginViewType.ContentDriverOnly, new List<IPlatformView>(){new AndroidView(){View = viewContentRadio}, new AndroidView(){View = viewContentDriver}}, true));
			m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<LoginViewType>(LoginViewType.ContentUser, new List<IPlatformView>(){new AndroidView(){View = viewContentRadio}, new AndroidView(){View = viewContentUserDriverOnly}, new AndroidView(){View = viewContentUser}}, true));
			m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<LoginViewType>(LoginViewType.ContentUserOnly, new List<IPlatformView>(){new AndroidView(){View = viewContentRadio}, new AndroidView(){View = viewContentUser}}, true));
			m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<LoginViewType>(LoginViewType.Activity, new List<IPlatformView>(){new AndroidView(){View = viewActivity}}, false));

			// Shows the starting group, which also sets CurrentID.
			m_oViewCoordinator.ShowGroup(LoginType);
			
			// Both fields are looked up with null checks, so a layout without one of them still
			// loads.
			EditText editPassword = View.FindViewById<EditText>(global::Shared.Droid.Resource.Id.login_fragment_password_edit);
			if ( editPassword != null )
				editPassword.EditorAction += HandleEditorAction;
			EditText editPin = View.FindViewById<EditText>(global::Shared.Droid.Resource.Id.login_fragment_pin_edit);
			if ( editPin != null )
				editPin.EditorAction += HandleEditorAction;

			Button buttonGo = View.FindViewById<Button>(global::Shared.Droid.Resource.Id.login_fragment_login_button);
			// EventLimiter drops repeated clicks on the same button, so one quick double tap does
			// not start two logins.
			buttonGo.Click += delegate
			{
				// 06/14/13  Limit the number of clicks we take. 
				if ( !EventLimiter.IsEventTooSoon(buttonGo) )
				{
					Logger.Trace("[RangerLoginFragment:UfInitializeForm:Click] Clicked!");
					// KeyboardGo reads every field again at click time and does not use a view
					// argument here.
					KeyboardGo(null);
				}
			};
			// The radio buttons only switch groups; the mode used at login comes later from the
			// user radio's Checked state in KeyboardGo.
			RadioButton rbtnDriver = View.FindViewById<RadioButton>(global::Shared.Droid.Resource.Id.login_fragment_radio_driver);
			if ( rbtnDriver != null )
			{
				rbtnDriver.Click += async delegate
				{
					if ( !EventLimiter.IsEventTooSoon(rbtnDriver) )
					{
						Logger.Trace("[RangerLoginFragment:UfInitializeForm:Click] Radio DRIVER Clicked!");
						m_oViewCoordinator.ShowGroup(LoginViewType.ContentDriver);
					}
				};
			}
			RadioButton rbtnUser = View.FindViewById<RadioButton>(global::Shared.Droid.Resource.Id.login_fragment_radio_user);
			if ( rbtnUser != null )
			{
				rbtnUser.Click += async delegate
				{
					if ( !EventLimiter.IsEventTooSoon(rbtnUser) )
					{
						Logger.Trace("[RangerLoginFragment:UfInitializeForm:Click] Radio USER Clicked!");
						m_oViewCoordinator.ShowGroup(LoginViewType.ContentUser);
					}
				};
			}
			// Keeps the radio state in line with the starting group. For example, the default
			// ContentUserOnly checks the user radio, so KeyboardGo builds user credentials.
			if ( LoginType == LoginViewType.ContentDriver || LoginType == LoginViewType.ContentDriverOnly )
			{
				if ( rbtnDriver != null )
					rbtnDriver.Checked = true;
			}
			if ( LoginType == LoginViewType.ContentUser || LoginType == LoginViewType.ContentUserOnly )
			{
				if ( rbtnUser != null )
					rbtnUser.Checked = true;
			}
		}
		
		/// <summary>
		/// On the first run only, fills the company field with the stored company ID. For example,
		/// 1234 is written as "1234", while 0 or a negative value leaves the field as it is.
		/// </summary>
		public override async Task UfPopulateForm()
		{
			Logger.Trace("[RangerLoginFragment:UfPopulateForm]");
			
			// 06/19/12  Look for a saved company ID. 
			if ( !PopulatedFirstTime )
			{
				Logger.Trace("[RangerLoginFragment:UfPopulateForm] First Time");
				if ( m_oSessionModel != null )
				{
					int iCompanyID = await m_oSessionModel.GetCompanyID();
					Logger.Trace("[RangerLoginFragment:UfPopulateForm] iCompanyID=" + iCompanyID);
					if ( iCompanyID > 0 )
						SetTextViewValue(global::Shared.Droid.Resource.Id.login_fragment_company_edit, iCompanyID.ToString());
				}
				PopulatedFirstTime = true;
			}
		}

		protected override bool HasActionBarMenu()
		{
			return true;
		}

		/// <summary>
		/// Returns 0 while the Activity group is on screen, so no menu is offered during a login;
		/// every other group gets the about menu.
		/// </summary>
		protected override int GetActionBarMenu()
		{
			int iMenuResource = 0;
			
			if ( m_oViewCoordinator.CurrentID != LoginViewType.Activity )
			{
				iMenuResource	= global::Shared.Droid.Resource.Menu.ranger_menu_about;
			}
			return iMenuResource;
		}

		/// <summary>
		/// Returns false for items that are not handled, so other handlers can take them.
		/// </summary>
		protected override bool HandleActionBarMenu(IMenuItem oItem)
		{
			Logger.Trace("[RangerLoginFragment:HandleActionBarMenu]");

			bool bHandled = false;
			if ( oItem.ItemId == global::Shared.Droid.Resource.Id.menu_item_about )
			{
				bHandled = HandleActionBarMenuAbout();
			}
			else if ( oItem.ItemId == global::Shared.Droid.Resource.Id.menu_item_settings )
			{
				bHandled = HandleActionBarMenuSettings();
			}
			return bHandled;
		}

		protected virtual bool HandleActionBarMenuAbout()
		{
			Logger.Trace("[RangerLoginFragment:HandleActionBarMenuAbout]");
			RangerAboutDialog dlg = new RangerAboutDialog();
			dlg.Show(Activity);
			return true;
		}

		/// <summary>
		/// Returns false here; subclasses override it to handle settings.
		/// </summary>
		protected virtual bool HandleActionBarMenuSettings()
		{
			Logger.Trace("[RangerLoginFragment:HandleActionBarMenuSettings]");
			return false;
		}

		/// <summary>
		/// Reads all seven fields whatever the selected mode. If any one is missing from the
		/// layout, the method only logs and no login starts.
		/// </summary>
		protected override void KeyboardGo(View oView)
		{
			base.KeyboardGo(oView);
			Logger.Trace("[RangerLoginFragment:KeyboardGo]");
			
			RadioButton rbtnUser     = View.FindViewById<RadioButton>(global::Shared.Droid.Resource.Id.login_fragment_radio_user    );
			EditText editUsername    = View.FindViewById<EditText>   (global::Shared.Droid.Resource.Id.login_fragment_username_edit  );
			EditText editPassword    = View.FindViewById<EditText>   (global::Shared.Droid.Resource.Id.login_fragment_password_edit  );
			EditText editCompany     = View.FindViewById<EditText>   (global::Shared.Droid.Resource.Id.login_fragment_company_edit   );
			EditText editTruck       = View.FindViewById<EditText>   (global::Shared.Droid.Resource.Id.login_fragment_truck_edit     );
			EditText editDriver      = View.FindViewById<EditText>   (global::Shared.Droid.Resource.Id.login_fragment_driver_edit    );
			EditText editPin         = View.FindViewById<EditText>   (global::Shared.Droid.Resource.Id.login_fragment_pin_edit       );

			// The field values are passed through unchanged; LoginPrepare only uses the set that
			// matches the radio choice.
			if ( rbtnUser != null && editUsername != null && editPassword != null && editCompany != null && editTruck != null && editDriver != null && editPin != null )
			{
				PerformLogin(rbtnUser.Checked, editUsername.Text, editPassword.Text, editCompany.Text, editTruck.Text, editDriver.Text, editPin.Text);
			}
			else
			{
				Logger.Trace("[RangerLoginFragment:KeyboardGo] FIELD NOT FOUND");
			}
		}

		/// <summary>
		/// If LoginPrepare returns null, the validation alert is already showing and the form stays
		/// as it is.
		/// </summary>
		protected void PerformLogin(bool bUserSession, string sUsername, string sPassword, string sCompany, string sTruck, string sDriver, string sPIN)
		{
			SessionCredentials oRequest = LoginPrepare(bUserSession, sUsername, sPassword, sCompany, sTruck, sDriver, sPIN);
			if ( oRequest != null )
			{
				// 09/28/18  Save Current LoginType so that we can restore on failure. 
				SavedLoginType = m_oViewCoordinator.CurrentID;
				m_oViewCoordinator.ShowGroup(LoginViewType.Activity);
				// 10/14/16  The indicator is not shown unless we switch to a thread. 
				ThreadPool.QueueUserWorkItem(o => LoginExecute(oRequest));
			}
		}

		/// <summary>
		/// Builds user credentials or driver credentials, depending on bUserSession. If building or
		/// validating them throws an ArgumentException, its message is shown in an alert and null
		/// is returned. Other exceptions are not caught here and reach the caller.
		/// </summary>
		protected SessionCredentials LoginPrepare(bool bUserSession, string sUsername, string sPassword, string sCompany, string sTruck, string sDriver, string sPIN)
		{
			SessionCredentials oRequest = null;
			Logger.Trace("[RangerLoginFragment:LoginPrepare]");
			bool bValid = false;
			try
			{
				if ( bUserSession )
				{
					UserSessionCredentials oUserSessionData = new UserSessionCredentials();
					oUserSessionData.Username        = sUsername;
					oUserSessionData.Password        = sPassword;
					oUserSessionData.SessionClientType = ClientType;
					oUserSessionData.Validate();
					oRequest = oUserSessionData;
				}
				else
				{
					DriverSessionCredentials oDriverSessionData = new DriverSessionCredentials();
					oDriverSessionData.Company        = sCompany;
					oDriverSessionData.Truck          = sTruck;
					oDriverSessionData.Driver         = sDriver;
					oDriverSessionData.PIN            = sPIN;
					oDriverSessionData.SessionClientType = ClientType;
					oDriverSessionData.Validate();
					oRequest = oDriverSessionData;
				}
			}
			catch ( ArgumentException ex )
			{
				new AlertDialog.Builder(this.Activity)
					.SetTitle       ("Login Error")
					.SetMessage     (ex.Message)
					.SetPositiveButton("OK", delegate(object senderAlert, DialogClickEventArgs args)
					{
						Logger.Trace("[RangerLoginFragment:PerformLogin] OK Pressed");
					})
					.Show           ();
			}
			Logger.Trace("[RangerLoginFragment:LoginPrepare] Done");
			return oRequest;
		}

		/// <summary>
		/// Runs on the thread-pool thread queued by PerformLogin. It awaits the login and
		/// configuration call, then chooses success or failure from oResult.Success.
		/// </summary>
		protected async Task LoginExecute(SessionCredentials oSessionCredentials)
		{
			Logger.Trace("[RangerLoginFragment:PerformLogin] ===============================================================");
			Logger.Trace("[RangerLoginFragment:PerformLogin] Execute Login and Configuration...");
			ExecuteResult oResult = await m_oSessionModel.ExecuteLoginAndConfiguration(oSessionCredentials);
			Logger.Trace("[RangerLoginFragment:PerformLogin] ...Login and Configuration Complete!!");
			Logger.Trace("[RangerLoginFragment:PerformLogin] ===============================================================");
			Logger.Trace("[RangerLoginFragment:PerformLogin] oResult= " + oResult);
			if ( oResult.Success )
			{
				LoginSuccess();
			}
			else
			{
				LoginFailure(oResult.ErrorCode, oResult.ErrorMessage);
			}
		}

		/// <summary>
		/// Starts the next screen first, then closes the session model's screen handler, then
		/// finishes the host activity.
		/// </summary>
		protected void LoginSuccess()
		{
			Logger.Trace("[RangerLoginFragment:LoginSuccess]");
			HandleLoginSuccess();
			m_oSessionModel.UICloseScreenHandler();
			// 10/25/16  Finish login activity after a succesful login. 
			Activity.Finish();
		}

		/// <summary>
		/// If RangerWebServiceErrorHandler.Handled returns true, no alert appears and this method
		/// does not restore the saved group.
		/// </summary>
		protected void LoginFailure(int iErrorCode, string sErrorMessage)
		{
			Logger.Trace("[RangerLoginFragment:LoginFailure]");
			// 04/10/13  Handle version expired. 
			// 04/26/13  Also handle site maintenance and database updates. 
			if ( !RangerWebServiceErrorHandler.Handled(Activity, iErrorCode) )
			{
				// 05/26/13  Must put result in thread. Calling sendResult from different thread. 
				// 09/06/13  Switched to RunOnUiThread instead of Thread.Sleep
				Activity.RunOnUiThread(() =>
				{
					new AlertDialog.Builder(this.Activity)
						.SetTitle       ("Login Failure")
						.SetMessage     (sErrorMessage)
						.SetPositiveButton("OK", delegate(object senderAlert, DialogClickEventArgs args)
						{
							Logger.Trace("[RangerLoginFragment:PerformLogin] OK Pressed");
						})
						.Show           ();
					// 09/28/18  Restore the saved LoginType after a login failure. 
					m_oViewCoordinator.ShowGroup(SavedLoginType);
				});
			}
		}
		
		/// <summary>
		/// Opens RangerMainActivity by default; subclasses can override this to open a different
		/// screen after login.
		/// </summary>
		protected virtual void HandleLoginSuccess()
		{
			Logger.Trace("[RangerLoginFragment:HandleLoginSuccess]");
			
			Intent intent = new Intent(
				Activity,
				typeof(RangerMainActivity)
				);
			StartActivity(intent);
		}
	}
}
