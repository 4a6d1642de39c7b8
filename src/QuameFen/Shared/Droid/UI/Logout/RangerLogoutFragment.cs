/*
 * Logs the user out from an Android fragment and shows the result. Initialization creates a
 * session model, shows an activity indicator through a view coordinator, picks the completion text
 * from the "ForcedLogout" intent extra and wires the exit button. Populate starts the logout once.
 * A forced logout awaits HostLogout directly. Otherwise LogoutPrepare checks whether logout is
 * allowed, and LogoutExecute then runs on a thread-pool thread. Each outcome ends in
 * LogoutSuccess, which reveals the content group, or LogoutFailure, which shows a dialog whose OK
 * finishes the activity unless the error handler consumes the code.
 */
using Android.OS;
using Android.Views;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Droid.UI.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using Shared.Droid;
using System.Threading.Tasks;
using System.Threading;
using QuameFen.Shared.Core.Models.Common;
using Android.App;
using Android.Content;
using Android.Widget;

using DroidResource = Shared.Droid.Resource;

namespace QuameFen.Shared.Droid.UI.Logout
{
	public class RangerLogoutFragment : BaseFragment
	{
		/// <summary>
		/// Created in UfInitializeForm, so that method must run before UfPopulateForm,
		/// PerformLogout or any logout step touches the model.
		/// </summary>
		protected SessionModel m_oSessionModel;

		/// <summary>
		/// Set at the end of UfPopulateForm so a later populate call on the same instance does not
		/// start a second logout.
		/// </summary>
		protected bool m_bLogoutInitiated;

        // View Control
		protected ViewCoordinator<CoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
		
		public RangerLogoutFragment ()
		{
		}

		/// <summary>
		/// UFs the prepare form.
		/// </summary>
		/// <returns>The prepare form.</returns>
		/// <param name="oInflater">O inflater.</param>
		/// <param name="oContainer">O container.</param>
		/// <param name="oBundle">O bundle.</param>
		public override View UfPrepareForm (LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace ("[RangerLogoutFragment:UfPrepareForm]");

			// Passing false for attachToRoot leaves attaching the inflated view to the fragment
			// framework.
			View oView = oInflater.Inflate (DroidResource.Layout.ranger_logout_fragment, oContainer, false);

			return (oView);
		} // End of UfPrepareForm ()

		/// <summary>
		/// UFs the initialize form.
		/// </summary>
		/// <param name="view">View.</param>
		/// <param name="savedInstanceState">Saved instance state.</param>
		public override void UfInitializeForm (View view, Bundle savedInstanceState)
		{
			Logger.Trace ("[RangerLogoutFragment:UfInitializeForm]");

			m_oSessionModel = new SessionModel ();
			m_oSessionModel.UIOpenScreenHandler ();

			// Switch to any layout and set the label
			RangerActivityIndicatorBuilder oBuilder = new RangerActivityIndicatorBuilder (View);
			// These labels go on the shared activity indicator, which stays visible until a logout
			// outcome replaces it.
			oBuilder.SetTopLabel ("Logging Out");
			oBuilder.SetBottomLabel ("Please Wait...");

			m_oViewCoordinator.PlatformNavigation = new AndroidNavigation () { Activity = (BaseFragmentActivity)this.Activity };
			// Both groups are registered before ShowGroup, so showing the activity group leaves
			// the content group, with its message and exit button, hidden until LogoutSuccess.
			m_oViewCoordinator.AddInferHidden (new CoordinatedViewGroup<CoordinatedViewType> (CoordinatedViewType.Content, new AndroidView () { View = View.FindViewById (DroidResource.Id.ranger_logout_fragment_content_view) }, true));
			m_oViewCoordinator.AddInferHidden (new CoordinatedViewGroup<CoordinatedViewType> (CoordinatedViewType.Activity, new AndroidView () { View = View.FindViewById (DroidResource.Id.ranger_shared_activityindicator_main) }, false));
			m_oViewCoordinator.ShowGroup (CoordinatedViewType.Activity);

			TextView oLogoutText = view.FindViewById<TextView> (DroidResource.Id.logout_fragment_logout_text);
			
			if (oLogoutText != null)
			{
				// A missing extra reads as false, so the default completion message is used unless
				// the caller sets the flag.
				bool bForcedLogout = Activity.Intent.GetBooleanExtra ("ForcedLogout", false);
				if (bForcedLogout)
				{
					oLogoutText.Text = Resources.GetString (DroidResource.String.logout_activity_logout_complete_forced_message);
				}
				else
				{
					oLogoutText.Text = Resources.GetString (DroidResource.String.logout_activity_logout_complete_default_message);
				}
			}
			
			Button buttonExit = View.FindViewById<Button>(DroidResource.Id.logout_fragment_logout_button);
			if (buttonExit != null)
			{
				buttonExit.Click += (a, c) => 
				{
					// Repeated taps on the same button that arrive too soon are dropped, so the
					// exit navigation is requested once.
					if (!EventLimiter.IsEventTooSoon (buttonExit))
					{
						Logger.Trace ("[RangerLogoutFragment:UfInitializeForm:Click] Exit Clicked!");
						((BaseFragmentActivity)Activity).NavigateUp (BaseFragmentActivity.NavigateUpTypeEnum.Exit);
						Logger.Trace ("[RangerLogoutFragment:UfInitializeForm:Click] Exit Requested");
					}
				};
			}

		} // End of UfInitializeForm ()

		/// <summary>
		/// UFs the populate form.
		/// </summary>
		/// <returns>The populate form.</returns>
		public override async Task UfPopulateForm ()
		{
			Logger.Trace ("[RangerLogoutFragment:UfPopulateForm]");

			if (m_bLogoutInitiated == false)
			{
				// The same extra chooses the flow: a forced logout skips the CheckLogout gate and
				// calls HostLogout directly.
				bool bForcedLogout = Activity.Intent.GetBooleanExtra ("ForcedLogout", false);
				if (bForcedLogout)
				{
					Logger.Trace ("[RangerLogoutFragment:UfPopulateForm] Forced Logout");

					// On the forced path a false result goes to the failure handling, which
					// shows the default failure message.
					bool bSuccess = await m_oSessionModel.HostLogout ();
					if (bSuccess == true)
					{
						LogoutSuccess ();
					}
					else
					{
						LogoutFailure (0, null);
					}
				}
				else if (await LogoutPrepare ())
				{
					// LogoutExecute runs off the UI thread; its success and failure handlers
					// marshal view changes back with RunOnUiThread.
					System.Threading.ThreadPool.QueueUserWorkItem (o => LogoutExecute ());
				}

				m_bLogoutInitiated = true;
			}
		} // End of UfPopulateForm ()

		/// <summary>
		/// Follows the non-forced path of UfPopulateForm, but shows the activity group again first
		/// because the content group may be visible by then.
		/// </summary>
		protected async Task PerformLogout ()
		{
			if (await LogoutPrepare ())
			{
				m_oViewCoordinator.ShowGroup (CoordinatedViewType.Activity);
				System.Threading.ThreadPool.QueueUserWorkItem (o => LogoutExecute ());
			} // End of if (LogoutPrepare ())
		} // End of PerformLogout ()
		
		/// <summary>
		/// Refuses the logout while the outbox still holds messages; the failure dialog says so and
		/// its OK closes this screen.
		/// </summary>
		protected async Task<bool> LogoutPrepare ()
		{
			// A false result stops the logout: the failure dialog gets a fixed message and
			// LogoutExecute is never queued.
			bool bCanLogout = await m_oSessionModel.CheckLogout ();
			if (bCanLogout == false)
			{
				LogoutFailure (0, "Some work is still waiting to be sent. Please log out once it is sent.");
			}
			Logger.Trace ("[RangerLogoutFragment:LogoutPrepare] Done bCanLogout=" + bCanLogout);
			return (bCanLogout);
		} // End of LogoutPrepare ()

		/// <summary>
		/// Logouts the execute.
		/// </summary>
		/// <returns>The execute.</returns>
		protected async Task LogoutExecute ()
		{
			Logger.Trace ("[RangerLogoutFragment:PerformLogin] ===============================================================");
			Logger.Trace ("[RangerLogoutFragment:PerformLogin] Execute Logout...");
			// The returned result carries Success, ErrorCode and ErrorMessage, which choose
			// between the two completion handlers below.
			ExecuteResult oResult = await m_oSessionModel.ExecuteLogout ();
			Logger.Trace ("[RangerLogoutFragment:PerformLogin] ...Logout Complete!!");
			Logger.Trace ("[RangerLogoutFragment:PerformLogin] ===============================================================");
			Logger.Trace ("[RangerLogoutFragment:PerformLogin] oResult= " + oResult);

			if (oResult.Success)
			{
				LogoutSuccess ();
			}
			else
			{
				LogoutFailure (oResult.ErrorCode, oResult.ErrorMessage);
			}
		} // End of LogoutExecute ()

		/// <summary>
		/// Logouts the success.
		/// </summary>
		protected void LogoutSuccess ()
		{
            Logger.Trace("[RangerLogoutFragment:LogoutSuccess]");
            // Pairs with the UIOpenScreenHandler call made when the form was initialized.
            m_oSessionModel.UICloseScreenHandler();
            
            // This handler can be reached from a thread-pool thread, so the view change must run
            // on the UI thread.
            Activity.RunOnUiThread(() =>
            {
                m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);
            });
            
		} // End of LogoutSuccess ()

        // Centralize error handling
		protected void LogoutFailure (int iErrorCode, string sErrorMessage)
		{
            Logger.Trace("[RangerLogoutFragment:LogoutFailure]");

            // Local failures pass error code 0. If the handler reports the code as handled, no
            // dialog is shown and this screen stays open.
            if (!RangerWebServiceErrorHandler.Handled(Activity, iErrorCode))
            {
                Activity.RunOnUiThread(() =>
                {
                    // For example, the forced path passes null, so the dialog shows the default
                    // failure string from resources.
                    if (sErrorMessage == null || sErrorMessage.Length == 0)
                    {
                        sErrorMessage = GetString (DroidResource.String.logout_activity_logout_failure_default_message);
                    }

                    // The dialog cannot be cancelled, so its only exit is OK, which finishes the
                    // hosting activity.
                    new AlertDialog.Builder(Activity)
                    .SetTitle(DroidResource.String.logout_activity_logout_failure_title)
                    .SetMessage(sErrorMessage)
                    .SetCancelable(false)
                    .SetPositiveButton("OK", delegate (object senderAlert, DialogClickEventArgs args)
                    {
                        Logger.Trace("[LogoutFragment:LoginFailure] OK Pressed");
                        Activity.Finish();
                        
                    }).Show();

                });
            }
		} // End of LogoutFailure ()

    } // End of RangerLogoutFragment class
} // End of Namespace
