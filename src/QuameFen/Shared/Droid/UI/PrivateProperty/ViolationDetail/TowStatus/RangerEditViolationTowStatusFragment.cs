/*
 * Lets the user edit a violation's tow job: a status picked from a code-table spinner, a lot from
 * a second spinner, and driver notes. UfPrepareForm inflates the layout, UfInitializeForm builds
 * the view coordinator and wires the save button and lot spinner, and UfPopulateForm loads the
 * violation and fills the notes, the status and the lot list. Choosing a status switches between a
 * content group with the lot view and one without it. Saving takes a snapshot of the form on the
 * UI thread and runs the update on a thread-pool thread. On success it finishes the activity; on
 * failure it shows an alert and returns to the content group held in CurrentContentViewType.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.Lists;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;


namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.TowStatus
{
    public class RangerEditViolationTowStatusFragment : BaseFragment
    {

        /// <summary>
        /// Stays null until UfPopulateForm finds both a violation and the status spinner;
        /// StatusChanged and SavePrepare check for null, so without it a save just returns to the
        /// content view.
        /// </summary>
        protected CodeTableSpinnerManager<string, long> m_oStatusListManager;

        /// <summary>
        /// Set only when UfInitializeForm finds the lot spinner, yet UfPopulateForm, and
        /// SavePrepare for status Dropped, call it without a null check.
        /// </summary>
        protected RangerLotListManager m_oLotListManager;

        /// <summary>
        /// Keys for the coordinator's groups: ContentWithLot holds the main content plus the lot
        /// view, ContentWithoutLot only the main content, and Activity the loading indicator.
        /// </summary>
        public enum TowStatusCoordinatedViewType
        {
            ContentWithoutLot = 1,
            ContentWithLot = 2,
            Activity = 3
        };

        protected ViewCoordinator<TowStatusCoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<TowStatusCoordinatedViewType>();

        /// <summary>
        /// The group to show again after the loader; StatusChanged sets it, and PerformSave and
        /// SaveFailure restore it.
        /// </summary>
        protected TowStatusCoordinatedViewType CurrentContentViewType = TowStatusCoordinatedViewType.ContentWithoutLot;

        /// <summary>
        /// Becomes true only after the status spinner has been populated, so with no violation or
        /// no status spinner, a later UfPopulateForm call tries again and repopulates the lot list.
        /// </summary>
        protected bool IsPopulated { get; set; }




        public RangerEditViolationTowStatusFragment()
        {
        }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerEditViolationTowStatusFragment:UfPrepareForm]");

            View oView = oInflater.Inflate(global::Shared.Droid.Resource.Layout.ranger_pp_violationdetail_towstatus_edit_fragment, oContainer, false);

            return oView;
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerEditViolationTowStatusFragment:UfInitializeForm]");

            this.IsPopulated = false;

            // The builder is not stored; it only sets the labels on the indicator inside this
            // fragment's view.
            new RangerActivityIndicatorBuilder(this.View)

                .SetTopLabel("Updating")
                .SetBottomLabel("Please Wait...");

            this.m_oViewCoordinator.PlatformNavigation = new AndroidNavigation() { Activity = (BaseFragmentActivity)base.Activity };

            AndroidView oContentView = new AndroidView() { View = this.View.FindViewById(global::Shared.Droid.Resource.Id.ranger_pp_violationdetail_towstatus_edit_fragment_content_view) };
            AndroidView oContentLotView = new AndroidView() { View = this.View.FindViewById(global::Shared.Droid.Resource.Id.ranger_pp_violationdetail_towstatus_edit_fragment_lot_content_view) };

            // Both content groups share oContentView, so either one keeps the main form visible;
            // only ContentWithLot adds the lot view.
            this.m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<TowStatusCoordinatedViewType>(TowStatusCoordinatedViewType.ContentWithLot, new System.Collections.Generic.List<IPlatformView>() { oContentView, oContentLotView }, true));
            this.m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<TowStatusCoordinatedViewType>(TowStatusCoordinatedViewType.ContentWithoutLot, new System.Collections.Generic.List<IPlatformView>() { oContentView }, true));

            this.m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<TowStatusCoordinatedViewType>(TowStatusCoordinatedViewType.Activity, new AndroidView() { View = this.View.FindViewById(global::Shared.Droid.Resource.Id.ranger_shared_activityindicator_main) }, false));

            // Shown first with the lot view until StatusChanged picks the group that matches the
            // loaded status.
            this.m_oViewCoordinator.ShowGroup(TowStatusCoordinatedViewType.ContentWithLot);


            Button oButtonSave = View.FindViewById<Button>(global::Shared.Droid.Resource.Id.ranger_pp_violationdetail_towstatus_edit_fragment_save_button);

            if (oButtonSave != null)
            {

                oButtonSave.Click += (a, c) =>
                {
                    // Clicks that the EventLimiter reports as too soon for this button are
                    // ignored, so a quick double tap does not queue two saves.
                    if (!this.EventLimiter.IsEventTooSoon(oButtonSave))
                    {
                        Logger.Trace("[RangerEditViolationTowStatusFragment:UfInitializeForm:Click] Save Clicked!");
                        // Routes the button through the same KeyboardGo path as the keyboard
                        // action, which ends in PerformSave.
                        this.KeyboardGo(null);
                    }
                };
            }

            Spinner oLotSpinner = this.View.FindViewById<Spinner>(global::Shared.Droid.Resource.Id.ranger_pp_violationdetail_towstatus_edit_fragment_lot_spinner);

            if (oLotSpinner != null)
            {
                this.m_oLotListManager = new RangerLotListManager(this.Activity, oLotSpinner, false);


            }
        }

        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerEditViolationTowStatusFragment:UfPopulateForm]");

            if (this.IsPopulated)
            {
                Logger.Trace("[RangerEditViolationTowStatusFragment:UfPopulateForm] Complete");
                return;
            }

            ViolationModel oViolationModel = new ViolationModel();

            Violation oViolation = await oViolationModel.GetViolation();

            if (oViolation != null)
            {
                Logger.Trace("[RangerEditViolationTowStatusFragment:UfPopulateForm] Init spionner manager");

                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_violationdetail_towstatus_edit_fragment_drivernotes_text, oViolation.TowJobDriverNotes);


                Spinner oStatusSpinner = this.View.FindViewById<Spinner>(global::Shared.Droid.Resource.Id.ranger_pp_violationdetail_towstatus_edit_fragment_status_spinner);

                if (oStatusSpinner != null)
                {

                    // The code table is built with the violation's current status ID.
                    this.m_oStatusListManager = new CodeTableSpinnerManager<string, long>(this.Activity, oStatusSpinner, new PPTowStatusCodeTable(oViolation.TowJobStatusID), 
                            global::Shared.Droid.Resource.Layout.ranger_shared_spinner_item, 
                            global::Shared.Droid.Resource.Id.shared_spinner_item_text);


                    Logger.Trace("[RangerEditViolationTowStatusFragment:UfPopulateForm] Populate Lists");
                    // The element passed carries the violation's current status ID as its code.
                    await this.m_oStatusListManager.Populate(new BririDex.Shared.Core.CodeTables.CodeTableElement<string, long>(string.Empty, oViolation.TowJobStatusID));

                    // The handler is added after Populate, and the initial status is applied by
                    // the direct StatusChanged call below.
                    oStatusSpinner.ItemSelected += async (sender, e) =>
                    {
                        Logger.Trace("[RangerEditViolationTowStatusFragment:UfPopulateForm] Tow Status ItemSelected");

                        if (!this.EventLimiter.IsEventTooSoon(oStatusSpinner))
                        {
                            this.StatusChanged();
                        }
                    };


                    this.StatusChanged();
                    this.IsPopulated = true;
                }
            }

            // Runs whether or not a violation was found, and passes null instead of an element to
            // select.
            await m_oLotListManager.Populate(null);

            Logger.Trace("[RangerEditViolationTowStatusFragment:UfPopulateForm] Complete");
        }


        protected void StatusChanged()
        {
            Logger.Trace("[RangerEditViolationTowStatusFragment:StatusChanged]");

            // Before population there is no status manager, so the group shown stays unchanged.
            if (this.m_oStatusListManager != null)
            {
                // Dropped is the only status that shows the lot view. SavePrepare uses the same code to
                // decide whether to send a lot, so the two checks must stay in step.
                if (this.m_oStatusListManager.GetSelected().Code == PPTowStatusCodeTable.STATUS_DROPPED)
                {
                    this.CurrentContentViewType = TowStatusCoordinatedViewType.ContentWithLot;
                }
                else
                {
                    this.CurrentContentViewType = TowStatusCoordinatedViewType.ContentWithoutLot;
                }

                this.m_oViewCoordinator.ShowGroup(this.CurrentContentViewType);
            }

            Logger.Trace("[RangerEditViolationTowStatusFragment:StatusChanged] CurrentViewType=" + this.CurrentContentViewType);
        }

        protected override void KeyboardGo(View oView)
        {
            base.KeyboardGo(oView);

            Logger.Trace("[RangerEditViolationTowStatusFragment:KeyboardGo]");

            // Runs after the base class has handled the key action.
            this.PerformSave();
        }

        protected void PerformSave()
        {
            Logger.Trace("[RangerEditViolationTowStatusFragment:PerformSave]");

            //show loader
            m_oViewCoordinator.ShowGroup(TowStatusCoordinatedViewType.Activity);


            SaveRequest oSaveRequest = SavePrepare();

            if (oSaveRequest != null)
            {

                // SaveExecute runs on a thread-pool thread. Its exceptions are caught inside the
                // lambda and reported through SaveFailure, so SaveSuccess and SaveFailure can be
                // called off the UI thread.
                System.Threading.ThreadPool.QueueUserWorkItem(async (cb) =>
                {
                    try
                    {
                        await SaveExecute(oSaveRequest);
                    }
                    catch (Exception oException)
                    {
                        Logger.Trace("[RangerEditViolationTowStatusFragment:PerformSave] " + oException.Message);
                        this.SaveFailure(-1, "Failed to update Tow Status");
                    }
                });
            }
            else
            {
                m_oViewCoordinator.ShowGroup(this.CurrentContentViewType);
            }
        }

        protected SaveRequest SavePrepare()
        {
            SaveRequest oRequest = null;

            // Without a status manager or a selected status, nothing is sent and PerformSave only
            // restores the content view.
            if (this.m_oStatusListManager == null || this.m_oStatusListManager.GetSelected() == null)
            {
                return oRequest;
            }

            // Every form value is read here, on the UI thread, so the background save never
            // touches views.
            SaveRequest oSaveRequest = new SaveRequest();
            oSaveRequest.TowStatusID = this.m_oStatusListManager.GetSelected().Code;

            // A lot is sent only for status Dropped. Any other status sends null, even if the lot
            // spinner still has a selection.
            if (oSaveRequest.TowStatusID == PPTowStatusCodeTable.STATUS_DROPPED)
            {
                QuameFen.Shared.Core.Models.Types.Lot oLot = this.m_oLotListManager.GetSelected();

                if (oLot != null)
                {
                    oSaveRequest.LotID = oLot.ID;
                }
                else
                {
                    oSaveRequest.LotID = null;
                }
            }
            else
            {
                oSaveRequest.LotID = null;
            }

            oSaveRequest.DriverNotes = GetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_violationdetail_towstatus_edit_fragment_drivernotes_text, string.Empty);

            oRequest = oSaveRequest;

            return oRequest;
        }

         /// <summary>
         /// A snapshot of the form passed from the UI thread to SaveExecute.
         /// </summary>
         protected class SaveRequest
        {
            public SaveRequest ()
            {
            }

            public long TowStatusID { get; set; }

            /// <summary>
            /// Null when the status is not Dropped or when no lot is selected.
            /// </summary>
            public long? LotID { get; set; }

            public string DriverNotes { get; set; }
        }

        protected async Task SaveExecute(SaveRequest oSaveRequest)
        {
            ViolationModel oViolationModel = new ViolationModel();

            // Loads the violation again on the background thread instead of reusing the one read
            // in UfPopulateForm, then hands it to the update together with the snapshot.
            Violation oViolation = await oViolationModel.GetViolation();

            bool bResult = await oViolationModel.UpdateViolationTowJobStatus(oViolation, oSaveRequest.TowStatusID, oSaveRequest.LotID, oSaveRequest.DriverNotes);

            // A false result from the update gets the same failure message as an exception in
            // PerformSave.
            if (bResult)
            {
                this.SaveSuccess();
            }
            else
            {
                this.SaveFailure(-1, "Failed to update Tow Status");
            }
        }

        protected void SaveSuccess()
        {
            Logger.Trace("[RangerEditViolationTowStatusFragment:SaveSuccess]");

            // Closes the host activity; the null-conditional skips this if the fragment no longer
            // has an activity.
            base.Activity?.Finish();

        }

        protected void SaveFailure(int iErrorCode, string sErrorMessage)
        {
            Logger.Trace("[RangerEditViolationTowStatusFragment:SaveFailure]");

            // Marshals to the UI thread because the save path calls this from a thread-pool
            // thread; if there is no activity, nothing runs and the loader stays visible.
            base.Activity?.RunOnUiThread(() =>
                {
                    new AlertDialog.Builder(base.Activity)
                    .SetTitle("Save Failure")
                    .SetMessage(sErrorMessage)
                    .SetPositiveButton("OK", (object senderAlert, DialogClickEventArgs args) => {

                        Logger.Trace("[EditSummaryFragment:SaveFailure] OK Pressed");
                    })
                    .Show();

                    // Returns from the loader to the last content group so the user can edit and
                    // save again.
                    this.m_oViewCoordinator.ShowGroup(this.CurrentContentViewType);
                });
        }
    }
}
