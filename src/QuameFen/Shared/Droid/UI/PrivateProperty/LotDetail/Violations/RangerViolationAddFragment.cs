/*
 * Builds and drives a screen for recording a vehicle violation, with a full-detail mode and a
 * quicker repeat mode that only takes a license number, state and violation type. The BaseFragment
 * hooks inflate the layout, register three view groups with a coordinator, wire the buttons, and
 * fill four spinner managers from code tables. Either add button runs one pipeline:
 * ViolationAddPrepare reads and validates the form on the UI thread, PerformAddViolation shows the
 * activity indicator and queues ViolationAddExecute on the thread pool, and that call hands the
 * result to ViolationAddSuccess or ViolationAddFailure, which switch back to the UI thread.
 * SelectedContentView is the shared state that decides which fields are read, which messages
 * appear and which group is restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Util;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Runtime;

using Shared.Droid;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.CodeTables;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.Lists;

using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.UI.PrivateProperty.Common;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.Violations
{
    public class RangerViolationAddFragment : BaseFragment
    {
        #region Type Definitions
        /// <summary>
        /// Keys for the three view groups registered with m_oViewCoordinator; the two content
        /// values are the modes the user toggles between, and Activity is shown only while a create
        /// call is running.
        /// </summary>
        protected enum ViolationViewType
        {
            ContentNonRepeat = 1,
            ContentRepeat = 2,
            Activity = 3,
        }
        #endregion

        #region Constructor
        public RangerViolationAddFragment()
        {
        }
        #endregion

        #region Member Data
        /// <summary>
        /// The four spinner managers are created together on the first UfPopulateForm and read back
        /// in ViolationAddPrepare, so the add path assumes population has already run.
        /// </summary>
        protected CodeTableSpinnerManager<String, String> m_oVehicleColorListManager;
        protected RangerVehicleMakeModelListManager m_oVehicleMakeModelListManager;
        protected CodeTableSpinnerManager<String, String> m_oStateListManager;
        protected RangerViolationTypeListManager m_oViolationTypeListManager;

        /// <summary>
        /// Tracks which group is showing; HandleActionBarMenu reads its CurrentID to ignore mode
        /// toggles while the Activity group is up.
        /// </summary>
        protected ViewCoordinator<ViolationViewType> m_oViewCoordinator = new ViewCoordinator<ViolationViewType>();
        /// <summary>
        /// Remembers the chosen content mode separately from the coordinator, because the
        /// coordinator switches to Activity during a submit and this value is what gets restored
        /// afterwards; it starts in the full-detail mode.
        /// </summary>
        protected ViolationViewType SelectedContentView { get; set; } = ViolationViewType.ContentNonRepeat;
        #endregion

        #region BaseFragment Methods
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerViolationAddFragment:UfPrepareForm]");
            View oRoot;
            oRoot = oInflater.Inflate(Resource.Layout.ranger_pp_lotdetail_violations_add_fragment, oContainer, false);
            return oRoot;
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerViolationAddFragment:UfInitializeForm]");
            // Sets the labels of the shared activity indicator that the Activity view group
            // displays during a submit.
            RangerActivityIndicatorBuilder oActivityIndicatorBuilder = new RangerActivityIndicatorBuilder(View);
            oActivityIndicatorBuilder.SetTopLabel("Adding").SetBottomLabel("Please Wait...");

            m_oViewCoordinator.PlatformNavigation = new AndroidNavigation() { Activity = (BaseFragmentActivity)Activity };

            // These lookups use the fragment's View property, not the view parameter, to find the
            // areas that the three groups below are built from.
            AndroidView oAreaContent = new AndroidView() { View = View.FindViewById(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_content_view) };
            AndroidView oAreaRepeatFields = new AndroidView() { View = View.FindViewById(Resource.Id.ranger_pp_lotdetail_violations_repeat_fields_view) };
            AndroidView oAreaNonRepeatFields = new AndroidView() { View = View.FindViewById(Resource.Id.ranger_pp_lotdetail_violations_norepeat_fields_view) };
            AndroidView oAreaActivityIndicator = new AndroidView() { View = View.FindViewById(Resource.Id.ranger_shared_activityindicator_main) };
            AndroidView oAreaAddButtonRepeat = new AndroidView() { View = View.FindViewById(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_add_next_button) };
            AndroidView oAreaAddButtonNonRepeat = new AndroidView() { View = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_add_button) };

            // The content area and repeat-field area are listed in both content groups, so
            // switching modes changes only whether the non-repeat fields are listed and which add
            // button goes with them.
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<ViolationViewType>(ViolationViewType.ContentNonRepeat,
                                                                                                new List<IPlatformView>()
                                                                                                    {
                                                                                                        oAreaContent,
                                                                                                        oAreaRepeatFields,
                                                                                                        oAreaNonRepeatFields,
                                                                                                        oAreaAddButtonNonRepeat
                                                                                                    },
                                                                                                true));
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<ViolationViewType>(ViolationViewType.ContentRepeat,
                                                                                                new List<IPlatformView>()
                                                                                                    {
                                                                                                        oAreaContent,
                                                                                                        oAreaRepeatFields,
                                                                                                        oAreaAddButtonRepeat
                                                                                                    },
                                                                                                true));
            // The Activity group lists only the indicator and is registered with false where the
            // content groups pass true.
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<ViolationViewType>(ViolationViewType.Activity,
                                                                                                new List<IPlatformView>()
                                                                                                    {
                                                                                                        oAreaActivityIndicator
                                                                                                    },
                                                                                                false));
            // Shows the content group for the current mode, which is the full-detail group unless
            // the mode was already toggled before this ran.
            m_oViewCoordinator.ShowGroup(SelectedContentView);

            // Both add buttons call the same PerformAddViolation; which fields get read depends on
            // SelectedContentView, not on which button was pressed.
            Button oButtonAddNext = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_add_next_button);
            if (oButtonAddNext != null)
            {
                oButtonAddNext.Click += (a, c) =>
                {
                    // EventLimiter is checked per button so a fast double tap does not queue two
                    // create calls.
                    if (!EventLimiter.IsEventTooSoon(oButtonAddNext))
                    {
                        Logger.Trace("[RangerViolationAddFragment:UfInitializeForm:Click] Add/Next Clicked!");
                        HideKeyboard();
                        PerformAddViolation();
                    }
                };
            }

            Button oButtonAdd = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_add_button);
            if (oButtonAdd != null)
            {
                oButtonAdd.Click += (a, c) =>
                {
                    if (!EventLimiter.IsEventTooSoon(oButtonAdd))
                    {
                        Logger.Trace("[RangerViolationAddFragment:UfInitializeForm:Click] Add Clicked!");
                        HideKeyboard();
                        PerformAddViolation();
                    }
                };
            }

            Button oButtonReset = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_reset_button);
            if (oButtonReset != null)
            {
                oButtonReset.Click += (a, c) =>
                {
                    if (!EventLimiter.IsEventTooSoon(oButtonReset))
                    {
                        Logger.Trace("[RangerViolationAddFragment:UfInitializeForm:Click] Reset Clicked!");
                        HideKeyboard();
                        // Clears edit text values under the fragment root when it is a ViewGroup
                        // and passes null otherwise; spinner selections are not passed here.
                        this.ClearEditTextValues(View is ViewGroup ? (ViewGroup)View : null);
                    }
                };
            }
        }

        public override async System.Threading.Tasks.Task UfPopulateForm()
        {
            Logger.Trace("[RangerViolationAddFragment:UfPopulateForm]");

            // Create and Populate the ListManagers
            if (m_oVehicleColorListManager == null)
            {
                // The null check on the color manager guards creation of all four managers, so
                // they are built once and only repopulated on later calls.
                m_oVehicleColorListManager = new CodeTableSpinnerManager<String, String>(Activity,
                                                                                         View.FindViewById<Spinner>(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_color_spinner),
                                                                                         new VehicleColorCodeTable(true),
                                                                                         Resource.Layout.ranger_shared_spinner_item,
                                                                                         Resource.Id.shared_spinner_item_text);
                m_oVehicleMakeModelListManager = new RangerVehicleMakeModelListManager(Activity,
                                                                                         View.FindViewById<Spinner>(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_make_spinner),
                                                                                         View.FindViewById<Spinner>(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_model_spinner));
                m_oStateListManager = new CodeTableSpinnerManager<String, String>(Activity,
                                                                                        View.FindViewById<Spinner>(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_licensestate_spinner),
                                                                                        new StateCodeTable(true),
                                                                                        Resource.Layout.ranger_shared_spinner_item,
                                                                                        Resource.Id.shared_spinner_item_text);
                m_oViolationTypeListManager = new RangerViolationTypeListManager(Activity,
                                                                                        View.FindViewById<Spinner>(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_violationtype_spinner),
                                                                                        true);
            }

            // Each manager is populated with an empty code/value pair or empty make and model
            // strings; the violation type manager gets null instead.
            await m_oVehicleColorListManager.Populate(new CodeTableElement<String, String>(String.Empty, String.Empty));
            await m_oVehicleMakeModelListManager.Populate(String.Empty, String.Empty);
            await m_oStateListManager.Populate(new CodeTableElement<String, String>(String.Empty, String.Empty));
            await m_oViolationTypeListManager.Populate(null);
        }

        public override async System.Threading.Tasks.Task UfRefreshForm()
        {
            // Refresh events are logged and deliberately dropped, so the form keeps whatever the
            // user has entered.
            Logger.Trace("[RangerViolationAddFragment:UfRefreshForm] DO NOTHING. EAT THE REFRESH EVENT.");
        }
        #endregion

        #region Optional Action Bar Menu
        /// <summary>
        /// Gets a boolean to determine if the Action Bar Menu should be enabled.
        /// </summary>
        protected override bool HasActionBarMenu()
        {
            return true;
        }

        /// <summary>
        /// Gets the Action Bar Menu.
        /// </summary>
        protected override int GetActionBarMenu()
        {
            return Resource.Menu.ranger_menu_repeat;
        }

        /// <summary>
        /// Handle actions fired on the Action Bar Menu.  Returns TRUE is the action was handled.  Returns
        /// FALSE if the action wasn't found and needs to be passed to the default handlers.
        /// </summary>
        protected override bool HandleActionBarMenu(IMenuItem oItem)
        {
            // Stays false for any other menu item so the base class handlers still see it.
            bool bHandled = false;
            Logger.Trace("[RangerViolationAddFragment:HandleActionBarMenu]");
            if (oItem.ItemId == Resource.Id.ranger_menu_item_repeat)
            {
                // While the Activity group is showing the toggle is ignored, which stops a mode
                // change from affecting the fields being submitted or the group restored
                // afterwards.
                if (m_oViewCoordinator.CurrentID != ViolationViewType.Activity)
                {
                    Logger.Trace("[RangerViolationAddFragment:HandleActionBarMenu] Toggle Repeat Mode");
                    // Flips between the two content modes, for example ContentNonRepeat becomes
                    // ContentRepeat and the next press turns it back.
                    SelectedContentView = (SelectedContentView == ViolationViewType.ContentNonRepeat) ? (ViolationViewType.ContentRepeat) : (ViolationViewType.ContentNonRepeat);
                    Logger.Trace("[RangerViolationAddFragment:HandleActionBarMenu] SelectedContentView=" + this.SelectedContentView);
                    m_oViewCoordinator.ShowGroup(SelectedContentView);
                }
                // The repeat item is reported as handled even when the toggle was skipped during a
                // submit.
                bHandled = true;
            }
            return bHandled;
        }
        #endregion

        #region RangerViolationAddFragment Logic
        // Holds parameters passed to the AddViolation Service
        protected class AddViolationHelper
        {
            public AddViolationHelper()
            {
            }
            /// <summary>
            /// Every string is filled with String.Empty when a mode does not collect it, never left
            /// null, because validation reads each Length directly.
            /// </summary>
            public string Year { get; set; }
            public string Color { get; set; }
            public string Make { get; set; }
            public string Model { get; set; }
            public string LicenseNumber { get; set; }
            public string LicenseState { get; set; }
            public string VIN { get; set; }
            /// <summary>
            /// Compared with RangerViolationTypeListManager.INVALID_ID in ViolationAddPrepare to
            /// tell whether a type was chosen.
            /// </summary>
            public long ViolationTypeID { get; set; }
            public string ViolationTypeDescription { get; set; }
            public string DriverNotes { get; set; }
        }

        protected void PerformAddViolation()
        {
            Logger.Trace("[RangerViolationAddFragment:PerformAddViolation]");
            AddViolationHelper oHelper;
            // A null helper means validation failed and an alert has already been shown, so
            // nothing is submitted.
            oHelper = ViolationAddPrepare();
            Logger.Trace("[RangerViolationAddFragment:PerformAddViolation] oHelper=" + BririDex.Shared.Core.Utilities.StringUtilities.ForceString(oHelper));
            if (oHelper != null)
            {
                // The indicator is shown on the UI thread before the work is queued; it stays up
                // until ViolationAddSuccess or ViolationAddFailure restores the content group.
                m_oViewCoordinator.ShowGroup(ViolationViewType.Activity);
                // The create call runs on a thread-pool thread, which is why the success and
                // failure handlers marshal back with RunOnUiThread.
                System.Threading.ThreadPool.QueueUserWorkItem(async cb =>
                {
                    await ViolationAddExecute(oHelper);
                });
            }
        }

        /// <summary>
        /// Returns a filled helper only when validation passes and null otherwise; any alert it
        /// raises is shown here on the UI thread, before the indicator appears.
        /// </summary>
        protected AddViolationHelper ViolationAddPrepare()
        {
            bool bSuccess = false;
            AddViolationHelper oHelper = null;

            Logger.Trace("[RangerViolationAddFragment:ViolationAddPrepare]");
            try
            {
                oHelper = new AddViolationHelper();
                // Repeat mode reads only the license number, license state and violation type, so
                // every other field is set to an empty string.
                if (SelectedContentView == ViolationViewType.ContentRepeat)
                {
                    oHelper.Year = String.Empty;
                    oHelper.Color = String.Empty;
                    oHelper.Make = String.Empty;
                    oHelper.Model = String.Empty;
                    oHelper.LicenseNumber = this.GetTextViewValue(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_licensenumber_edit, String.Empty);
                    oHelper.LicenseState = this.m_oStateListManager.GetSelected().Code;
                    oHelper.VIN = String.Empty;
                    // The type description is left empty in repeat mode; only the ID is read from
                    // the selection.
                    oHelper.ViolationTypeID = this.m_oViolationTypeListManager.GetSelected().ViolationTypeID;
                    oHelper.ViolationTypeDescription = String.Empty;
                    oHelper.DriverNotes = String.Empty;
                }
                else
                {
                    oHelper.Year = this.GetTextViewValue(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_year_edit, String.Empty);
                    oHelper.Color = this.m_oVehicleColorListManager.GetSelected().Code;
                    // Make and model come from the linked master and detail spinners of a single
                    // manager.
                    oHelper.Make = this.m_oVehicleMakeModelListManager.GetMasterSelected();
                    oHelper.Model = this.m_oVehicleMakeModelListManager.GetDetailSelected();
                    oHelper.LicenseNumber = this.GetTextViewValue(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_licensenumber_edit, String.Empty);
                    oHelper.LicenseState = this.m_oStateListManager.GetSelected().Code;
                    oHelper.VIN = this.GetTextViewValue(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_vin_edit, String.Empty);
                    oHelper.ViolationTypeID = this.m_oViolationTypeListManager.GetSelected().ViolationTypeID;
                    oHelper.ViolationTypeDescription = this.m_oViolationTypeListManager.GetSelected().Description;
                    oHelper.DriverNotes = this.GetTextViewValue(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_drivernotes_edit, String.Empty);
                }
                Logger.Trace("[RangerViolationAddFragment:ViolationAddPrepare] oHelper=" + BririDex.Shared.Core.Utilities.StringUtilities.GetProperties(oHelper));

                // Validate required.
                if ((oHelper.Make.Length == 0) || (oHelper.Model.Length == 0))
                {
                    if ((oHelper.LicenseNumber.Length == 0) && (oHelper.VIN.Length == 0))
                    {
                        String sMsg = "Please enter a Make/Model, a License Number, or a VIN.";
                        // Repeat mode always leaves make, model and VIN empty, so only a license
                        // number can satisfy the rule, and the message names just that.
                        if (SelectedContentView == ViolationViewType.ContentRepeat)
                        {
                            sMsg = "Please enter a License Number.";
                        }
                        new Android.App.AlertDialog.Builder(Activity).SetTitle("Validation Error").SetMessage(sMsg)
                            .SetPositiveButton("OK", (senderAlert, args) =>
                            {
                                Logger.Trace("[RangerViolationAddFragment:ViolationAddPrepare] OK Pressed");
                            }).Show();
                    }
                    else
                    {
                        // Make or model is missing, but a license number or VIN was given, so
                        // identification passes.
                        bSuccess = true;
                    }
                }
                else
                {
                    bSuccess = true;
                }
                // Checked only after the identification rule passed, so the user sees at most one
                // validation alert per attempt. An ID of INVALID_ID is treated as no violation type chosen.
                if ((bSuccess) && (oHelper.ViolationTypeID == RangerViolationTypeListManager.INVALID_ID))
                {
                    new Android.App.AlertDialog.Builder(Activity).SetTitle("Validation Error").SetMessage("Please choose a Violation Type.")
                        .SetPositiveButton("OK", (senderAlert, args) =>
                        {
                            Logger.Trace("[RangerViolationAddFragment:ViolationAddPrepare] OK Pressed");
                        }).Show();
                    bSuccess = false;
                }
            }
            catch (ArgumentException oEx)
            {
                new Android.App.AlertDialog.Builder(Activity).SetTitle("Validation Error").SetMessage(oEx.Message)
                    .SetPositiveButton("OK", (senderAlert, args) =>
            {
                Logger.Trace("[RangerViolationAddFragment:ViolationAddPrepare] OK Pressed");
            }).Show();
            }
            Logger.Trace("[RangerViolationAddFragment:ViolationAddPrepare] bSuccess=" + bSuccess);
            // The helper is returned only on success, so a half-validated helper never reaches
            // PerformAddViolation.
            return bSuccess ? oHelper : null;
        }

        protected async Task<bool> ViolationAddExecute(AddViolationHelper oHelper)
        {
            bool bSuccess = false;

            Logger.Trace("[RangerViolationAddFragment:ViolationAddExecute]");
            // A new model instance is built for each submit, and all ten helper values are passed
            // to CreateViolation positionally in this order.
            ViolationModel oModel = new ViolationModel();

            Logger.Trace("[RangerViolationAddFragment:ViolationAddExecute] ===============================================================");
            Logger.Trace("[RangerViolationAddFragment:ViolationAddExecute] Execute Add Violation...");

            ExecuteResult oResult = await oModel.CreateViolation(oHelper.Year, oHelper.Color, oHelper.Make, oHelper.Model,
                                                         oHelper.LicenseNumber, oHelper.LicenseState, oHelper.VIN, oHelper.ViolationTypeID, oHelper.ViolationTypeDescription,
                                                         oHelper.DriverNotes);
            Logger.Trace("[RangerViolationAddFragment:ViolationAddExecute] ...Violation Add Complete!!");
            Logger.Trace("[RangerViolationAddFragment:ViolationAddExecute] ===============================================================");
            Logger.Trace("[RangerViolationAddFragment:ViolationAddExecute] oResult.Success= " + oResult.Success);
            // Exactly one of the two handlers runs for each result, and each of them takes the
            // view out of the Activity group.
            if (oResult.Success)
            {
                ViolationAddSuccess();
            }
            else
            {
                ViolationAddFailure(oResult.ErrorCode, oResult.ErrorMessage);
            }
            bSuccess = oResult.Success;
            return bSuccess;
        }

        /// <summary>
        /// Runs off the UI thread, so all view work goes through RunOnUiThread; when Activity is
        /// null the whole block is skipped.
        /// </summary>
        protected void ViolationAddSuccess()
        {
            Logger.Trace("[RangerViolationAddFragment:ViolationAddSuccess]");
            Activity?.RunOnUiThread(() =>
            {
                Logger.Trace("[RangerViolationAddFragment:ViolationAddSuccess] Violation Added");
                // Repeat mode keeps the screen open for the next vehicle, clearing only the
                // license number and returning focus to it, so state and violation type carry
                // over.
                if (SelectedContentView == ViolationViewType.ContentRepeat)
                {
                    Logger.Trace("[RangerViolationAddFragment:ViolationAddSuccess] Repeat");
                    EditText oEditText = View.FindViewById<EditText>(Resource.Id.ranger_pp_lotdetail_violations_add_fragment_licensenumber_edit);
                    if (oEditText != null)
                    {
                        oEditText.Text = String.Empty;
                        oEditText.RequestFocus();
                    }
                    // Restores the repeat content group that the Activity group replaced during
                    // the submit.
                    m_oViewCoordinator.ShowGroup(SelectedContentView);
                }
                else
                {
                    Logger.Trace("[RangerViolationAddFragment:ViolationAddSuccess] Do Not Repeat");
                    // Full-detail mode ends the host activity after one successful add.
                    Activity.Finish();
                }
            });
        }

        /// <summary>
        /// Shows the error message from the create result and puts the form back with the user's
        /// input intact so they can retry.
        /// </summary>
        protected void ViolationAddFailure(int iErrorCode, String sErrorMessage)
        {
            Logger.Trace("[RangerViolationAddFragment:ViolationAddFailure]");
            Activity?.RunOnUiThread(() =>
            {
                new Android.App.AlertDialog.Builder(Activity).SetTitle("Violation Not Added").SetMessage(sErrorMessage)
                .SetPositiveButton("OK", (senderAlert, args) =>
                {
                    Logger.Trace("[ViolationAddFragment:ViolationAddFailure] OK Pressed");
                  }).Show();
                // This runs right after Show returns, without waiting for OK, so the content group
                // is back while the alert is still open.
                m_oViewCoordinator.ShowGroup(SelectedContentView);
            });
        }
        #endregion
    }
}
