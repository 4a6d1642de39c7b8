/*
 * Lets the user change a violation's status and driver notes. Initialization wires a view
 * coordinator that swaps between the form and a busy indicator, and hooks up the save button.
 * Population loads the violation once, then fills the notes and a code-table status spinner.
 * Saving, from the button or keyboard go, shows the indicator and, on a pool thread, reloads the
 * violation and writes the selected status and notes through the model. Success finishes the
 * activity; failure or an exception shows an alert and returns to the form.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Preferences;
using Android.Telephony;
using Android.Util;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Settings;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Core.UI.ViewCoordination;

using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.UI.Common.Pictures;

using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationStatus
{
  public class RangerEditViolationStatusFragment : BaseFragment
  {
    /// <summary>
    /// This is created during population only when a violation is found. PerformSave reads its
    /// selected code, so a save relies on population having succeeded.
    /// </summary>
    protected CodeTableSpinnerManager<string, string> m_oStatusListManager;
    /// <summary>
    /// Switches between the Content group, which is the form, and the Activity group, which is the
    /// busy indicator.
    /// </summary>
    protected ViewCoordinator<CoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<CoordinatedViewType>();

    public RangerEditViolationStatusFragment() : base()
    {
    }

    /// <summary>
    /// Guards UfPopulateForm so the form is filled at most once per initialization.
    /// </summary>
    protected bool IsPopulated
    {
      get;
      set;
    }

    /// <summary>
    /// Prepare the screen.
    /// </summary>
    /// <param name="oInflater">A layout inflater</param>
    /// <param name="oContainer">A view container</param>
    /// <param name="oBundle">A state bag</param>
    /// <returns>View object</returns>
    public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
    {
      Logger.Trace("[RangerEditViolationStatusFragment:UfPrepareForm]");
      return (oInflater.Inflate(Resource.Layout.ranger_pp_violationdetail_violationstatus_edit_fragment, oContainer, false));
    }

    /// <summary>
    /// Initialization processing
    /// </summary>
    /// <param name="view">Parent view</param>
    public override void UfInitializeForm(View view, Bundle savedInstanceState)
    {
      Logger.Trace("[RangerEditViolationStatusFragment:UfInitializeForm]");

      // Reset on every initialization; set once the form is filled, so a resume keeps the edits.
      this.IsPopulated = false;

      RangerActivityIndicatorBuilder oActivityIndicator = new RangerActivityIndicatorBuilder(this.View);
      oActivityIndicator.SetTopLabel("Updating").SetBottomLabel("Please Wait...");

      // Navigation needs the hosting activity, which is cast to BaseFragmentActivity, so this
      // fragment must be hosted by one.
      this.m_oViewCoordinator.PlatformNavigation = new AndroidNavigation() { Activity = (BaseFragmentActivity)this.Activity };
      this.m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView() { View = View.FindViewById(Resource.Id.ranger_pp_violationdetail_violationstatus_edit_fragment_content_view) }, true));
      this.m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView() { View = View.FindViewById(Resource.Id.ranger_shared_activityindicator_main) }, false));

      this.m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);
      // Setup execution event handlers
      Button oButtonSave = View.FindViewById<Button>(Resource.Id.ranger_pp_violationdetail_violationstatus_edit_fragment_save_button);
      if (oButtonSave != null)
      {
        oButtonSave.Click += (object sender, EventArgs e) => {
          // Taps the limiter deems too soon are dropped, so a quick double tap does not queue two
          // saves.
          if (!EventLimiter.IsEventTooSoon(oButtonSave))
          {
            Logger.Trace("[RangerEditViolationStatusFragment:UfInitializeForm:Click] Save Clicked!");
            // Routes the click through KeyboardGo with no view, so button and keyboard saves take
            // the same path.
            this.KeyboardGo(null);
          }
        };
      }
    }

    /// <summary>
    /// Populate the form
    /// </summary>
    public async override Task UfPopulateForm()
    {
      Logger.Trace("[RangerEditViolationStatusFragment:UfPopulateForm]");

      if (!this.IsPopulated)
      {
        ViolationModel oViolationModel = new ViolationModel();
        Violation oViolation = await oViolationModel.GetViolation();

        // When no violation is found, the flag stays false and the next populate call tries again.
        if (oViolation != null)
        {
          Logger.Trace("[RangerEditViolationStatusFragment:UfPopulateForm] Init spionner manager");
          this.SetTextViewValue(Resource.Id.ranger_pp_violationdetail_violationstatus_edit_fragment_drivernotes_text, oViolation.DriverNotes);
          // The code table is constructed with the violation's current status, and the spinner
          // uses the shared spinner item layout and its text view.
          this.m_oStatusListManager = new CodeTableSpinnerManager<string, string>(this.Activity, View.FindViewById<Spinner>(Resource.Id.ranger_pp_violationdetail_violationstatus_edit_fragment_status_spinner), new PPViolationStatusCodeTable(oViolation.Status), Resource.Layout.ranger_shared_spinner_item, Resource.Id.shared_spinner_item_text);

          Logger.Trace("[RangerEditViolationStatusFragment:UfPopulateForm] Populate Lists");
          // Hands the spinner an element carrying the current status before the form is marked
          // populated.
          await this.m_oStatusListManager.Populate(new BririDex.Shared.Core.CodeTables.CodeTableElement<string, string>(string.Empty, oViolation.Status));
          this.IsPopulated = true;
        }
      }

      Logger.Trace("[RangerEditViolationStatusFragment:UfPopulateForm] Complete");
    }

    /// <summary>
    /// Perform keyboard go processing
    /// </summary>
    /// <param name="oView">View control to perform the required keyboard go processing on, if any</param>
    protected override void KeyboardGo(View oView)
    {
      base.KeyboardGo(oView);
      Logger.Trace("[RangerEditViolationStatusFragment:KeyboardGo]");

      // Perform the save
      this.PerformSave();
    }

    /// <summary>
    /// Perform the save or acquire/save
    /// </summary>
    protected void PerformSave()
    {
      Logger.Trace("[RangerEditViolationStatusFragment:PerformSave]");
      // Shows the busy indicator on the calling thread before the work is queued, so the form is
      // covered while the save runs.
      this.m_oViewCoordinator.ShowGroup(CoordinatedViewType.Activity);

      // The save runs on a pool thread. The try/catch covers the awaited calls, so any exception
      // becomes a failure dialog instead of escaping the callback.
      System.Threading.ThreadPool.QueueUserWorkItem(async cb => {
        try
        {
          ViolationModel oViolationModel = new ViolationModel();
          Violation oViolation = await oViolationModel.GetViolation();

          // Sends the spinner's selected code and the notes text, with an empty string as the
          // notes default.
          bool bSuccess = await oViolationModel.UpdateViolationStatus(oViolation, this.m_oStatusListManager.GetSelected().Code, this.GetTextViewValue(Resource.Id.ranger_pp_violationdetail_violationstatus_edit_fragment_drivernotes_text, string.Empty));
          if (bSuccess)
          {
            this.SaveSuccess();
          }
          else
          {
            this.SaveFailure(-1, "Failed to save status");
          }
        }
        catch (System.Exception oException)
        {
          Logger.Trace("[RangerEditViolationStatusFragment:PerformSave] " + oException.Message);
          this.SaveFailure(-1, "Failed to save status");
        }
      });
    }

    /// <summary>
    /// Save success processing
    /// </summary>
    protected void SaveSuccess()
    {
      Logger.Trace("[RangerEditViolationStatusFragment:SaveSuccess]");
      // The null check covers a fragment that has lost its activity by the time the pool-thread
      // save completes.
      this.Activity?.Finish();
    }

    /// <summary>
    /// Save Failure processing
    /// </summary>
    /// <param name="iErrorCode">Error code</param>
    /// <param name="sErrorMessage">Error Message</param>
    protected void SaveFailure(int iErrorCode, string sErrorMessage)
    {
      Logger.Trace("[RangerEditViolationStatusFragment:SaveFailure]");

      // Display to the user
      this.Activity?.RunOnUiThread(() =>
      {
        // This runs inside RunOnUiThread because dialogs must be built on the UI thread; if the
        // activity is already gone, nothing is shown.
        Android.App.AlertDialog.Builder oAlert = new Android.App.AlertDialog.Builder(this.Activity);
        oAlert.SetTitle("Save Failure");
        oAlert.SetMessage(sErrorMessage);
        oAlert.SetPositiveButton("OK", (senderAlert, args) =>
        {
          Logger.Trace("[EditSummaryFragment:SaveFailure] OK Pressed");
        });

        oAlert.Show();
        // Returns to the form after the alert appears, so the user can adjust the status and save
        // again.
        this.m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);
      });
    }
  }
}
