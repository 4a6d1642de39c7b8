/*
 * Lets the user change a patrol's status with a spinner and save it. Setup registers two view
 * groups with a view coordinator, the form content and an activity indicator, and hooks the save
 * button. Population loads the current patrol once and fills the spinner from a status code table
 * built from that patrol's status. Save goes through KeyboardGo to PerformSave, which shows the
 * indicator, reloads the patrol on a thread-pool thread and writes the selected code. Success
 * finishes the hosting activity; failure shows an alert on the UI thread and brings the form back.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.View;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Core.CodeTables;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using Android.Runtime;
using QuameFen.Shared.Droid.UI.Common;
using System.Threading;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.CodeTables;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolStatus
{
	using Resource = global::Shared.Droid.Resource;

	public class RangerEditPatrolStatusFragment : BaseFragment
	{
		/// <summary>
		/// Created only in UfPopulateForm once a patrol is found; PerformSave reads the new status
		/// code from its current selection.
		/// </summary>
		protected CodeTableSpinnerManager<string, string> m_oStatusListManager;
		/// <summary>
		/// Holds the Content and Activity groups registered in UfInitializeForm; ShowGroup switches
		/// between the form and the progress indicator.
		/// </summary>
		protected ViewCoordinator<CoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<CoordinatedViewType>();


		public RangerEditPatrolStatusFragment() {}


		/// <summary>
		/// Guards UfPopulateForm so the patrol is loaded and the spinner built at most once per
		/// initialization; UfInitializeForm resets it to false.
		/// </summary>
		protected bool IsPopulated {
			get;
			set;
		}


		public override View UfPrepareForm (LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace ("[RangerEditPatrolStatusFragment:UfPrepareForm]");

			return oInflater.Inflate (Resource.Layout.ranger_pp_lotdetail_patrolstatus_edit_fragment, oContainer, false);
		}


		public override void UfInitializeForm (View view, Bundle savedInstanceState)
		{
			Logger.Trace ("[RangerEditPatrolStatusFragment:UfInitializeForm]");
			this.IsPopulated = false;

			// The builder only sets the indicator's labels on the inflated view; the indicator is
			// registered as the Activity group below.
			RangerActivityIndicatorBuilder oActivityIndicatorBuilder = new RangerActivityIndicatorBuilder (this.View);
			oActivityIndicatorBuilder.SetTopLabel ("Updating").SetBottomLabel ("Please Wait...");
				
			m_oViewCoordinator.PlatformNavigation = new AndroidNavigation { Activity = this.Activity as BaseFragmentActivity };
			m_oViewCoordinator.AddInferHidden (new CoordinatedViewGroup<CoordinatedViewType> (CoordinatedViewType.Content, new AndroidView { View = this.View.FindViewById (Resource.Id.ranger_pp_lotdetail_patrolstatus_edit_fragment_content_view) }, true));
			m_oViewCoordinator.AddInferHidden (new CoordinatedViewGroup<CoordinatedViewType> (CoordinatedViewType.Activity, new AndroidView { View = this.View.FindViewById (Resource.Id.ranger_shared_activityindicator_main) }, false));
			// The form starts visible, and the indicator is shown only while a save is running.
			m_oViewCoordinator.ShowGroup (CoordinatedViewType.Content);

			Button oButtonSave = this.View.FindViewById<Button> (Resource.Id.ranger_pp_lotdetail_patrolstatus_edit_fragment_save_button);
				
			if (oButtonSave != null) {
				oButtonSave.Click += delegate {
					// EventLimiter drops clicks that come too soon after the previous one, so a
					// quick double tap does not queue two saves.
					if (!EventLimiter.IsEventTooSoon (oButtonSave)) {
						Logger.Trace ("[RangerEditPatrolStatusFragment:UfInitializeForm:Click] Save Clicked!");
						// Calls KeyboardGo with no view, so the button and that override share one
						// save path.
						KeyboardGo (null);
					}
				};
			}
		}


		public async override Task UfPopulateForm ()
		{
			Logger.Trace ("[RangerEditPatrolStatusFragment:UfPopulateForm]");

			// If the patrol lookup returns null, IsPopulated stays false and the next call tries
			// again.
			if (!this.IsPopulated) {
				PatrolModel oPatrolModel = new PatrolModel ();
					
				Patrol oPatrol = await oPatrolModel.GetPatrol ();
				if (oPatrol != null) {
					Logger.Trace ("[RangerEditPatrolStatusFragment:UfPopulateForm] Init spionner manager");
					// The code table is seeded with the patrol's current status, and Populate is
					// then given an element pairing an empty string with that same status.
					this.m_oStatusListManager = new CodeTableSpinnerManager<string, string> (this.Activity, this.View.FindViewById<Spinner> (Resource.Id.ranger_pp_lotdetail_patrolstatus_edit_fragment_status_spinner),
						new LotPatrolStatusCodeTable (oPatrol.Status), 
						Resource.Layout.ranger_shared_spinner_item, Resource.Id.shared_spinner_item_text);

					Logger.Trace ("[RangerEditPatrolStatusFragment:UfPopulateForm] Populate Lists");
					await this.m_oStatusListManager.Populate (new CodeTableElement<string, string>(string.Empty, oPatrol.Status));
					this.IsPopulated = true;
				}
			}

			Logger.Trace ("[RangerEditPatrolStatusFragment:UfPopulateForm] Complete");
		}


		protected override void KeyboardGo (View oView)
		{
			// Base handling runs first, then the save starts.
			base.KeyboardGo (oView);

			Logger.Trace ("[RangerEditPatrolStatusFragment:KeyboardGo]");

			this.PerformSave ();
		}


		/// <summary>
		/// Performs the save.
		/// </summary>
		protected void PerformSave ()
		{
			Logger.Trace ("[RangerEditPatrolStatusFragment:PerformSave]");

			// The indicator stays up until SaveFailure brings the content back or SaveSuccess
			// finishes the activity.
			this.m_oViewCoordinator.ShowGroup (CoordinatedViewType.Activity);

			// The patrol is fetched again rather than kept from population, and the fetch and
			// update run on a thread-pool thread so the UI thread is not blocked.
			ThreadPool.QueueUserWorkItem (async cb => {
				try {
					PatrolModel oPatrolModel = new PatrolModel ();

					Patrol oPatrol = await oPatrolModel.GetPatrol ();
					bool bResult = await oPatrolModel.UpdatePatrolStatus (oPatrol, this.m_oStatusListManager.GetSelected ().Code);

					// A false result and a thrown exception both end in SaveFailure with the same
					// -1 code and message.
					if (bResult) {
						this.SaveSuccess ();
					} else {
						this.SaveFailure (-1, "Failed to save status");
					}
				} catch (System.Exception oException) {
					Logger.Trace ("[RangerEditPatrolStatusFragment:PerformSave] " + oException.Message);
					this.SaveFailure (-1, "Failed to save status");
				}
			});
		}


		/// <summary>
		/// Handles the save success.
		/// </summary>
		protected void SaveSuccess ()
		{
			Logger.Trace ("[RangerEditPatrolStatusFragment:SaveSuccess]");

			// Finishing the activity closes the editor; the null-conditional skips this when the
			// fragment has no activity.
			Activity?.Finish ();
		}


		/// <summary>
		/// Handles the save failure.
		/// </summary>
		/// <param name="iErrorCode">The i error code.</param>
		/// <param name="sErrorMessage">The s error message.</param>
		protected void SaveFailure (int iErrorCode, string sErrorMessage)
		{
			Logger.Trace ("[RangerEditPatrolStatusFragment:SaveFailure]");

			// SaveFailure is called from the worker thread, so the dialog and the view switch are
			// posted to the UI thread; nothing runs if the fragment has no activity.
			Activity?.RunOnUiThread (() => {
				new AlertDialog.Builder (Activity).SetTitle ("Save Failure").SetMessage (sErrorMessage)
					.SetPositiveButton ("OK", delegate(object senderAlert, DialogClickEventArgs args) {
						Logger.Trace ("[EditSummaryFragment:SaveFailure] OK Pressed");
					})
					.Show ();

				// Bringing the form back lets the user pick a status again and retry.
				this.m_oViewCoordinator.ShowGroup (CoordinatedViewType.Content);
			});
		}
	}
}
