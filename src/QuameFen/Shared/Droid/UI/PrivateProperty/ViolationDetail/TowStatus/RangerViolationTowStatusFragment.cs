/*
 * Shows the tow status of the current violation and offers an edit button that opens a separate
 * edit activity. UfPrepareForm inflates the layout, UfInitializeForm wires the edit button, and
 * UfPopulateForm loads the violation through a ViolationModel and fills the text views. Populating
 * translates the status code into display text, looks up the lot description by ID, and shows the
 * edit button only when two separate checks on the tow job both pass.
 */
using System.Linq;
using System.Threading.Tasks;

using Android.OS;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Droid.UI;

using Shared.Droid;

using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationStatus;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.TowStatus
{
	public class RangerViolationTowStatusFragment : BaseFragment
	{
		public RangerViolationTowStatusFragment()
		{
			BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerViolationTowStatusFragment:RangerViolationTowStatusFragment]");
		}
		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerViolationTowStatusFragment:UfPrepareForm]");

			// Passing false returns the view without adding it to the container, which only
			// supplies layout parameters.
			return oInflater.Inflate(Resource.Layout.ranger_pp_violationdetail_towstatus_fragment, oContainer, false);
		}

		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerViolationTowStatusFragment:UfInitializeForm]");

			var oButtonEdit = View.FindViewById<Button>(Resource.Id.ranger_pp_violationdetail_towstatus_fragment_edit_button);
			if (oButtonEdit != null)
			{
				oButtonEdit.Click += (a, c) =>
				{
					// Clicks that the limiter reports as too soon after a previous click on this
					// button are ignored.
					if (!EventLimiter.IsEventTooSoon(oButtonEdit))
					{
						BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerViolationTowStatusFragment:UfInitializeForm] Edit Clicked!");
						// The intent carries no extras, so no violation is passed to the edit
						// activity here.
						StartActivity(new Android.Content.Intent(this.Activity, typeof(RangerEditViolationTowStatusActivity)));
					}
				};
			}
		}

		public override async Task UfPopulateForm()
		{
			BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerViolationTowStatusFragment:UfPopulateForm]");

			var oModel = new ViolationModel();
			var oViolation = await oModel.GetViolation();
			// With no violation, no fields are set and the edit button keeps its current
			// visibility.
			if (oViolation != null)
			{
				BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerViolationTowStatusFragment:UfPopulateForm] oViolation=" + oViolation);

				// A status ID with no match in the code table is shown as "Unknown".
				string sStatus = new QuameFen.Shared.Core.CodeTables.PPTowStatusCodeTable().MatchCodeGetDisplay(oViolation.TowJobStatusID) ?? "Unknown";
				SetTextViewValue(Resource.Id.ranger_pp_violationdetail_towstatus_fragment_status_text, BririDex.Shared.Core.Utilities.StringUtilities.ForceString(sStatus));

				string sStatusTime = string.Empty;
				// DateTime.MinValue is treated as an unset time and shown as blank.
				if (!oViolation.TowJobStatusTime.Equals(System.DateTime.MinValue))
				{
					sStatusTime = oViolation.TowJobStatusTime.ToString();
				}
				SetTextViewValue(Resource.Id.ranger_pp_violationdetail_towstatus_fragment_statustime_text, sStatusTime);

				string sLot = string.Empty;
				// A lot ID of zero or less skips the lot list fetch; a null list or an unmatched
				// ID also leaves the lot blank.
				if (oViolation.TowJobLotID > 0)
				{
					BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerViolationTowStatusFragment:UfPopulateForm] oViolation.TowJobLotID=" + oViolation.TowJobLotID);

					var colLot = await oModel.GetLots(null);
					if (colLot != null)
					{
						var oLot = colLot.FirstOrDefault(lot => lot.ID == oViolation.TowJobLotID);
						if (oLot != null)
						{
							sLot = oLot.Description;
						}
					}
				}
				SetTextViewValue(Resource.Id.ranger_pp_violationdetail_towstatus_fragment_lot_text, sLot);

				SetTextViewValue(Resource.Id.ranger_pp_violationdetail_towstatus_fragment_drivernotes_text, oViolation.TowJobDriverNotes);

				string sTowJobID = string.Empty;
				// A tow job ID of zero or less is shown as blank rather than as "0".
				if (oViolation.TowJobID > 0)
				{
					sTowJobID = oViolation.TowJobID.ToString();
				}
				SetTextViewValue(Resource.Id.ranger_pp_violationdetail_towstatus_fragment_towjobid_text, sTowJobID);

				SetTextViewValue(Resource.Id.ranger_pp_violationdetail_towstatus_fragment_assigneddriver_text, oViolation.TowJobAssignedDriverName);
				SetTextViewValue(Resource.Id.ranger_pp_violationdetail_towstatus_fragment_assignedtruck_text, oViolation.TowJobAssignedTruckNumber);
				SetTextViewValue(Resource.Id.ranger_pp_violationdetail_towstatus_fragment_assignedstatus_text, oViolation.TowJobHostStatusDescription);

				bool bUpdatable = await oModel.IsTowJobStatusUpdatable(oViolation);

				// This table is built from the violation's status ID, unlike the one above, so
				// IsEditable checks that status.
				var oTable = new QuameFen.Shared.Core.CodeTables.PPTowStatusCodeTable(oViolation.TowJobStatusID);
				var bVisible = oTable.IsEditable();

				BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerViolationTowStatusFragment:UfPopulateForm] bUpdatabale=" + bUpdatable);
				BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerViolationTowStatusFragment:UfPopulateForm] bVisible=" + bVisible);

				var oButtonEdit = View.FindViewById<Button>(Resource.Id.ranger_pp_violationdetail_towstatus_fragment_edit_button);
				if (oButtonEdit != null)
				{
					// Invisible keeps the button's layout space, unlike Gone; for example,
					// updatable true but not editable still hides it.
					oButtonEdit.Visibility = (bUpdatable && bVisible) ? ViewStates.Visible : ViewStates.Invisible;
				}
			}
		}
	}
}
