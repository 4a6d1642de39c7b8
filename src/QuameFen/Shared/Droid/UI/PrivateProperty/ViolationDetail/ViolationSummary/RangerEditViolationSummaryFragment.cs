/*
 * Lets the user edit a violation's vehicle and license details (year, color, make, model, VIN,
 * plate, state, case number) and save them. UfPrepareForm inflates the layout. UfInitializeForm
 * registers a content group and an activity-indicator group with the view coordinator and wires
 * the Save button. UfPopulateForm loads the violation once and fills the text fields and three
 * spinner managers. Saving runs KeyboardGo, then PerformSave, then ViolationSavePrepare (read and
 * validate), then ViolationSaveExecute on the thread pool, ending in SaveSuccess or SaveFailure.
 * The save path reads CurrentViolation and the spinner managers, so UfPopulateForm must have
 * completed first.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.CodeTables;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;

using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Droid.UI.Common;

using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationSummary
{
	public class RangerEditViolationSummaryFragment : BaseFragment
	{
		/// <summary>
		/// Switches the screen between the editable content group and the activity-indicator group.
		/// It is created at field initialisation, so it exists before UfInitializeForm registers
		/// the groups.
		/// </summary>
		protected ViewCoordinator<CoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
		/// <summary>
		/// The three list managers stay null until UfPopulateForm finds a violation, but
		/// ViolationSavePrepare dereferences all of them.
		/// </summary>
		protected CodeTableSpinnerManager<string, string> m_oVehicleColorListManager;
		protected RangerVehicleMakeModelListManager m_oVehicleMakeModelListManager;
		protected CodeTableSpinnerManager<string, string> m_oStateListManager;

		/// <summary>
		/// Guards UfPopulateForm so a repeat call does not reload the violation and overwrite edits
		/// in progress. It becomes true only after all three lists are populated, so a null
		/// violation leaves it false and the next call retries.
		/// </summary>
		protected bool IsPopulated { get; set; }
		/// <summary>
		/// Loaded in UfPopulateForm and passed unchanged to UpdateViolation as the record being
		/// edited.
		/// </summary>
		protected Violation CurrentViolation { get; set; }

		public RangerEditViolationSummaryFragment ()
			:base()
		{
		}

		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace ("[RangerEditViolationSummaryFragment:UfPrepareForm]");
			// attachToRoot is false because the framework adds the returned view to the container
			// itself.
			return oInflater.Inflate (Resource.Layout.ranger_pp_violationdetail_violationsummary_edit_fragment, oContainer, false);
		}

		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace ("[RangerEditViolationSummaryFragment:UfInitializeForm]");

			// Cleared here so a freshly initialised view is always repopulated.
			IsPopulated = false;

			RangerActivityIndicatorBuilder oActivityIndicatorBuilder = new RangerActivityIndicatorBuilder (View)
				.SetTopLabel("Updating")
				.SetBottomLabel("Please Wait...");

			// The cast throws InvalidCastException if the hosting activity is not a
			// BaseFragmentActivity.
			m_oViewCoordinator.PlatformNavigation = new AndroidNavigation ()
			{
				Activity = (BaseFragmentActivity)this.Activity
			};
			
			m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType> 
				(
					CoordinatedViewType.Content,
					new AndroidView()
					{
						View = View.FindViewById(Resource.Id.ranger_pp_violationdetail_violationsummary_edit_fragment_content_view)
					},
					true //If this group is just hidden, it will just show Coordinator when shown, good for primary content views
				)
			);

			m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType> 
				(
					CoordinatedViewType.Activity,
					new AndroidView()
					{
						View = View.FindViewById(Resource.Id.ranger_shared_activityindicator_main)
					},
					false //If this group is hidden, it will find another group that is visible to show
				)
			);

			// The form starts on the content group; PerformSave switches to the activity group
			// during a save.
			m_oViewCoordinator.ShowGroup (CoordinatedViewType.Content);

			Button oButtonSave = View.FindViewById<Button> (Resource.Id.ranger_pp_violationdetail_violationsummary_edit_fragment_save_button);
			if (oButtonSave != null)
			{
				oButtonSave.Click += delegate(object a, EventArgs c) {
					// The save proceeds only when EventLimiter.IsEventTooSoon returns false for
					// this button.
					if(!EventLimiter.IsEventTooSoon(oButtonSave))
					{
						Logger.Trace ("[RangerEditViolationSummaryFragment:UfInitializeForm:Click] Save Clicked!");
						// Routing through KeyboardGo makes the button and the keyboard's go action
						// share one save path.
						KeyboardGo(null);
					}
				};
			}
		}

		public override async Task UfPopulateForm()
		{
			Logger.Trace ("[RangerEditViolationSummaryFragment:UfPopulateForm]");
			if (IsPopulated == false)
			{
				ViolationModel oViolationModel = new ViolationModel ();
				// GetViolation takes no arguments, so the model decides which violation is
				// current.
				CurrentViolation = await oViolationModel.GetViolation ();

				if (CurrentViolation != null)
				{
					Logger.Trace ("[RangerEditViolationSummaryFragment:UfPopulateForm] Init spionner manager");

					SetTextViewValue (Resource.Id.ranger_pp_violationdetail_violationsummary_edit_fragment_licensenumber_edit,
						this.CurrentViolation.License);
					SetTextViewValue (Resource.Id.ranger_pp_violationdetail_violationsummary_edit_fragment_year_edit,
						this.CurrentViolation.VehicleYear);
					SetTextViewValue (Resource.Id.ranger_pp_violationdetail_violationsummary_edit_fragment_vin_edit,
						this.CurrentViolation.Vin);
					SetTextViewValue (Resource.Id.ranger_pp_violationdetail_violationsummary_edit_fragment_casenumber_edit,
						this.CurrentViolation.CaseNumber);

					//Color
					m_oVehicleColorListManager = new CodeTableSpinnerManager<string, string> (this.Activity,
						View.FindViewById<Spinner> (Resource.Id.ranger_pp_violationdetail_violationsummary_edit_fragment_color_spinner),
						new VehicleColorCodeTable(true),
						Resource.Layout.ranger_shared_spinner_item,
						Resource.Id.shared_spinner_item_text);

					//Make/Model
					m_oVehicleMakeModelListManager = new RangerVehicleMakeModelListManager (
						this.Activity,
						View.FindViewById<Spinner> (Resource.Id.ranger_pp_violationdetail_violationsummary_edit_fragment_make_spinner),
						View.FindViewById<Spinner> (Resource.Id.ranger_pp_violationdetail_violationsummary_edit_fragment_model_spinner));

					//State
					m_oStateListManager = new CodeTableSpinnerManager<string, string> (this.Activity, 
						View.FindViewById<Spinner> (Resource.Id.ranger_pp_violationdetail_violationsummary_edit_fragment_licensestate_spinner),
						new StateCodeTable (true),
						Resource.Layout.ranger_shared_spinner_item,
						Resource.Id.shared_spinner_item_text);

					Logger.Trace ("[RangerEditViolationSummaryFragment:UfPopulateForm] Populate Lists");

					// Each list is seeded from the violation's stored value after trimming. A null
					// stored value makes Trim throw NullReferenceException before IsPopulated is
					// set.
					await m_oVehicleColorListManager.Populate(
						new CodeTableElement<string,string>(String.Empty, this.CurrentViolation.VehicleColor.Trim()));

					// Make and model go to one manager that drives two spinners, read back later
					// as master and detail selections.
					await m_oVehicleMakeModelListManager.Populate (
						this.CurrentViolation.VehicleMake.Trim (),
						this.CurrentViolation.VehicleModel.Trim ());

					await m_oStateListManager.Populate(
						new CodeTableElement<string,string>(String.Empty, this.CurrentViolation.LicenseState.Trim()));
					// Set only after all three awaits finish, so a failure partway leaves the form
					// eligible for a full reload.
					IsPopulated = true;
				}
				Logger.Trace ("[RangerEditViolationSummaryFragment:UfPopulateForm] Complete");
			}
		}

		protected override void KeyboardGo (View oView)
		{
			// The base handling runs before the save is started.
			base.KeyboardGo (oView);
			Logger.Trace ("[RangerEditViolationSummaryFragment:KeyboardGo]");
			PerformSave ();
		}

		protected void PerformSave()
		{
			Logger.Trace ("[RangerEditViolationSummaryFragment:PerformSave]");

			EditViolationHelper oHelper = ViolationSavePrepare ();
			Logger.Trace ("[RangerEditViolationSummaryFragment:PerformSave] oHelper=" + StringUtilities.ForceString (oHelper));

			// A null helper means validation failed and a dialog is already showing, so the form
			// stays on the content group.
			if (oHelper != null)
			{
				m_oViewCoordinator.ShowGroup (CoordinatedViewType.Activity);
				// PerformSave returns at once and the save result arrives through SaveSuccess or
				// SaveFailure. The bool returned by ViolationSaveExecute is discarded.
				ThreadPool.QueueUserWorkItem (async(cb) => await ViolationSaveExecute (oHelper));
			}
		}

		protected EditViolationHelper ViolationSavePrepare()
		{
			bool bSuccess = false;

			EditViolationHelper oHelper = null;
			Logger.Trace ("[RangerEditViolationSummaryFragment:ViolationSavePrepare]");
			try
			{
				oHelper = new EditViolationHelper ();
				oHelper.Year = GetTextViewValue (Resource.Id.ranger_pp_violationdetail_violationsummary_edit_fragment_year_edit, String.Empty);
				// Color and state store the selected element's Code, while make and model use the
				// strings returned by the make/model manager.
				oHelper.Color = m_oVehicleColorListManager.GetSelected ().Code;
				oHelper.Make = m_oVehicleMakeModelListManager.GetMasterSelected ();
				oHelper.Model = m_oVehicleMakeModelListManager.GetDetailSelected ();
				oHelper.VIN = this.GetTextViewValue (Resource.Id.ranger_pp_violationdetail_violationsummary_edit_fragment_vin_edit, String.Empty);
				oHelper.LicenseNumber = this.GetTextViewValue(Resource.Id.ranger_pp_violationdetail_violationsummary_edit_fragment_licensenumber_edit, String.Empty);
				oHelper.LicenseState = m_oStateListManager.GetSelected().Code;
				oHelper.CaseNumber = this.GetTextViewValue(Resource.Id.ranger_pp_violationdetail_violationsummary_edit_fragment_casenumber_edit, String.Empty);

				//Validations
				if(oHelper.Make.Length == 0 || oHelper.Model.Length == 0) //must have make and model or plate# or vin
				{
					if(oHelper.LicenseNumber.Length == 0 && oHelper.VIN.Length == 0)
					{
						string sError = "Please enter a Make/Model, a License Number, or a VIN.";
						
						new AlertDialog.Builder (this.Activity)
							.SetTitle ("Validation Error")
								.SetMessage (sError)
								.SetPositiveButton ("OK", (senderAlert, args) => {
									Logger.Trace ("[RangerEditViolationSummaryFragment:ViolationSavePrepare] OK Pressed");
								})
								.Show ();
					}
					else
					{
						bSuccess = true;
					}
				}
				else
				{
					bSuccess = true;
				}
			}
			catch(ArgumentException e)
			{
				new AlertDialog.Builder (this.Activity)
						.SetTitle ("Validation Error")
						.SetMessage (e.Message)
						.SetPositiveButton ("OK", (senderAlert, args) => {
							Logger.Trace ("[RangerEditViolationSummaryFragment:ViolationSavePrepare] OK Pressed");
						})
						.Show ();
			}
			Logger.Trace ("[RangerEditViolationSummaryFragment:ViolationSavePrepare] bSuccess=" + bSuccess);
			// The helper is returned only when validation passed; otherwise the result is null
			// even though the helper was filled.
			return (bSuccess == true ? oHelper : null);
		}
		protected async Task<bool> ViolationSaveExecute(EditViolationHelper oHelper)
		{
			bool bSuccess = false;

			Logger.Trace ("[RangerEditViolationSummaryFragment:ViolationSaveExecute]");

			ViolationModel oViolationModel = new ViolationModel ();

			Logger.Trace ("[RangerEditViolationSummaryFragment:ViolationSaveExecute] ===============================================================");
			Logger.Trace("[RangerEditViolationSummaryFragment:ViolationSaveExecute] Execute Update Violation Detail...");
			// The loaded CurrentViolation and the edited values are passed together; the model
			// performs the actual update.
			ExecuteResult oResult = await oViolationModel.UpdateViolation (this.CurrentViolation,
				oHelper.Year,
				oHelper.Color,
				oHelper.Make,
				oHelper.Model,
				oHelper.VIN,
				oHelper.LicenseNumber,
				oHelper.LicenseState,
				oHelper.CaseNumber);
			Logger.Trace("[RangerEditViolationSummaryFragment:ViolationSaveExecute] ...Update Violation Detail Complete!!");
			Logger.Trace ("[RangerEditViolationSummaryFragment:ViolationSaveExecute] ===============================================================");
			Logger.Trace ("[RangerEditViolationSummaryFragment:ViolationSaveExecute] oResult.Success=" + oResult.Success);

			if (oResult.Success) 
			{
				SaveSuccess ();
			} 
			else 
			{
				SaveFailure (oResult.ErrorCode, oResult.ErrorMessage);

			}
			// Callers get the same success flag that chose between SaveSuccess and SaveFailure.
			bSuccess = oResult.Success;
			return bSuccess;
		}
		protected void SaveSuccess()
		{
			Logger.Trace ("[RangerEditViolationSummaryFragment:SaveSuccess]");
			// Closing the hosting activity ends the edit. If the fragment is detached and Activity
			// is null, nothing happens.
			this.Activity?.Finish ();
		}
		protected void SaveFailure(int iErrorCode, string sErrorMessage)
		{
			Logger.Trace ("[RangerEditViolationSummaryFragment:SaveFailure]");
			// Runs on the UI thread because this is reached from the thread-pool save, and dialogs
			// and view switching need that thread. Nothing is shown if Activity is null.
			this.Activity?.RunOnUiThread (() => 
				{
				new AlertDialog.Builder (this.Activity)
				       .SetTitle ("Save Failure")
			           .SetMessage (sErrorMessage)
			           .SetPositiveButton ("OK", (senderAlert, args) => {
						Logger.Trace ("[EditSummaryFragment:SaveFailure] OK Pressed");
					})
					.Show ();

				// Returning to the content group keeps the user's edits on screen so the save can
				// be retried.
				m_oViewCoordinator.ShowGroup (CoordinatedViewType.Content);
				});
		}

		/// <summary>
		/// Carries the edited values as plain strings from ViolationSavePrepare to
		/// ViolationSaveExecute across the thread-pool hop.
		/// </summary>
		protected class EditViolationHelper
		{
			public string Year { get; set; }
			public string Color { get; set; }
			public string Make { get; set; }
			public string Model { get; set; }
			public string VIN { get; set; }
			public string LicenseNumber { get; set; }
			public string LicenseState { get; set; }
			public string CaseNumber { get; set; }
		}
	}
}
