using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;

using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using BririDex.Shared.Core.UI.ViewCoordination;
using QuameFen.Shared.Core.CodeTables;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationStatus
{
  /// <summary>
  /// Read-only view of a violation's status, status time and driver notes, with an Edit button
  /// shown only for editable statuses.
  /// </summary>
  public class RangerViolationStatusFragment : BaseFragment
  {
    public RangerViolationStatusFragment() : base()
    {
      Logger.Trace("[RangerViolationStatusFragment:RangerViolationStatusFragment]");
    }

    /// <summary>
    /// Prepare the screen. This method should return the view which contains
    /// the layout or definition for your form. This method should also should take
    /// care of any initial setup work which needs to be done with certain types
    /// of controls, such as Search Plate button or datagrid hookups
    /// </summary>
    /// <param name="oInflater">Layout inflater to use to create your form</param>
    /// <param name="oContainer">View which contains your layout</param>
    public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
    {
      Logger.Trace("[RangerViolationStatusFragment:UfPrepareForm]");
      return (oInflater.Inflate(Resource.Layout.ranger_pp_violationdetail_violationstatus_fragment, oContainer, false));
    }

    /// <summary>
    /// The is run after the form is shown to the operator. You must still check
    /// to make sure you are working with a real Activity object as the user 
    /// could have navigated away from this form before this method has the chance to run.
    /// </summary>
    public override void UfInitializeForm(View view, Bundle savedInstanceState)
    {
      Logger.Trace("[RangerViolationStatusFragment:UfInitializeForm]");

      // Edit button.
      Button oButtonEdit = View.FindViewById<Button>(Resource.Id.ranger_pp_violationdetail_violationstatus_fragment_edit_button);
      if (oButtonEdit != null)
      {
        oButtonEdit.Click += (object sender, EventArgs e) => {
          if (!EventLimiter.IsEventTooSoon(oButtonEdit))
          {
            Logger.Trace("[RangerViolationStatusFragment:UfInitializeForm] Edit Clicked!");

            // The edit screen loads the violation itself, so no extras are passed.
            Intent oIntent = new Intent(this.Activity, typeof(RangerEditViolationStatusActivity));
            this.StartActivity(oIntent);
          }
        };
      }
    }

    /// <summary>
    /// Populate the form
    /// </summary>
    public async override Task UfPopulateForm()
    {
      Logger.Trace("[RangerViolationStatusFragment:UfPopulateForm]");

      // When no violation is found, the fields keep their layout defaults and the Edit button
      // keeps its current visibility.
      ViolationModel oViolationModel = new ViolationModel();
      var oViolation = await oViolationModel.GetViolation();
      if (oViolation != null)
      {
        Logger.Trace("[RangerViolationStatusFragment:UfPopulateForm] oViolation=" + oViolation);

        // Status
        String sStatus = new PPViolationStatusCodeTable().MatchCodeGetDisplay(oViolation.Status);
        // Codes missing from the table are shown raw, so a status the table does not know still
        // appears.
        if (sStatus == null) sStatus = oViolation.Status;

        this.SetTextViewValue(Resource.Id.ranger_pp_violationdetail_violationstatus_fragment_status_text, StringUtilities.ForceString(sStatus));
        // -- Status Time
        String oStatusTime = String.Empty;
        // A missing status time leaves the field empty. Otherwise it reads time first, for example
        // "3:05 PM on 4/2/2024", in the current culture.
        if (oViolation.StatusTime != null)
        {
          oStatusTime = oViolation.StatusTime.Value.ToShortTimeString() + " on " + oViolation.StatusTime.Value.ToShortDateString();
        }
        this.SetTextViewValue(Resource.Id.ranger_pp_violationdetail_violationstatus_fragment_statustime_text, oStatusTime);
        // -- Notes
        this.SetTextViewValue(Resource.Id.ranger_pp_violationdetail_violationstatus_fragment_drivernotes_text, oViolation.DriverNotes);


        // Edit button
        PPViolationStatusCodeTable oPPViolationStatusCodeTable = new PPViolationStatusCodeTable(oViolation.Status);
        // Editability depends on the code table built with this violation's current status.
        var bViolationStatusEditable = oPPViolationStatusCodeTable.IsEditable();
        Button oButtonEdit = View.FindViewById<Button>(Resource.Id.ranger_pp_violationdetail_violationstatus_fragment_edit_button);
        if (oButtonEdit != null)
        {
          // Invisible rather than Gone keeps the button's space in the layout, so the screen does
          // not shift.
          oButtonEdit.Visibility = bViolationStatusEditable ? ViewStates.Visible : ViewStates.Invisible;
        }
      }
    }
  }
}
