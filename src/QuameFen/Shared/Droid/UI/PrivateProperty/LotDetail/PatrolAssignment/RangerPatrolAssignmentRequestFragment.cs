/*
 * Fragment where a ranger asks for a patrol assignment, either for the current lot only or for
 * every lot of that lot's property. UfInitializeForm inflates nothing itself. It registers the
 * content and activity-indicator views with the view coordinator, shows the content, and wires the
 * submit button. UfPopulateForm loads the current lot and labels the two radio buttons with its
 * lot and property names. On submit, the handler rejects repeat clicks, reads the radio choice,
 * loads the lot again, sends the request, shows a timed alert and closes the hosting activity.
 */
using System;
using System.Threading.Tasks;

using Android.OS;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

using TinyIoC;

using BririDex.Shared.Core;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.UI;
using BririDex.Shared.Core.UI.EventLimiter;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;

using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models.PrivateProperty.Properties;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Database.PrivateProperty.Properties;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Droid.UI.Common;

using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolAssignment
{
    public class RangerPatrolAssignmentRequestFragment : BaseFragment
    {
        /// <summary>
        /// Switches visibility between the view groups registered in UfInitializeForm, keyed by
        /// CoordinatedViewType.
        /// </summary>
        protected ViewCoordinator<CoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<CoordinatedViewType>();

        public RangerPatrolAssignmentRequestFragment()
        {
            // EMPTY
        }
        protected bool IsPopulated { get; set; }

        /// IMPLEMENTATION OF ABSTRACT/VIRTUAL METHODS

        public override View
        UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerPatrolAssignmentRequestFragment:UfPrepareForm]");

            return oInflater.Inflate(Resource.Layout.ranger_pp_lotdetail_patrolassignment_request_fragment, oContainer, false);
        }

        public override void
        UfInitializeForm(View view, Bundle savedInstanceState)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerPatrolAssignmentRequestFragment:UfInitializeForm]");

            IsPopulated = false;

            // Sets the top and bottom labels of the shared activity indicator inside this
            // fragment's view.
            RangerActivityIndicatorBuilder oActivityIndicatorBuilder = new RangerActivityIndicatorBuilder(this.View);
            oActivityIndicatorBuilder.SetTopLabel("Updating").SetBottomLabel("Please Wait...");

            // The navigation casts the hosting activity to BaseFragmentActivity, so this fragment
            // expects to be hosted by one.
            m_oViewCoordinator.PlatformNavigation = new AndroidNavigation() { Activity = (BaseFragmentActivity)Activity };
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView() { View = View.FindViewById(Resource.Id.ranger_pp_lotdetail_patrolstatus_edit_fragment_content_view) }, true));
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView() { View = View.FindViewById(Resource.Id.ranger_shared_activityindicator_main) }, false));
            // The content group starts out visible.
            m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            /// Submit Button...
            Button oButtonSubmit = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_patrolassignment_request_fragment_submit_button);

            if (oButtonSubmit != null)
            {
                oButtonSubmit.Click += async delegate
                {
                    // The limiter is keyed by this button instance. A click that arrives too soon
                    // after the previous one is dropped without doing anything.
                    if (EventLimiter.IsEventTooSoon(oButtonSubmit) != true)
                    {
                        BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerPatrolAssignmentRequestFragment:UfInitializeForm:Click] Submit Clicked!");

                        /// bAllLotsForProperty...
                        RadioButton oRadioProperty = View.FindViewById<RadioButton>(Resource.Id.ranger_pp_lotdetail_patrolassignment_request_fragment_radio_property);
                        // Only a checked property radio selects all lots. If the lot radio is
                        // checked, or the property radio is not found, the request covers this lot
                        // alone.
                        bool bAllLotsForProperty = false;

                        if (oRadioProperty != null && oRadioProperty.Checked == true)
                        {
                            bAllLotsForProperty = true;
                        }
                        BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerPatrolAssignmentRequestFragment:UfInitializeForm:Click] bAllLotsForProperty=" + bAllLotsForProperty);

                        /// GET CURRENT LOT AND REQUEST ASSIGNMENT...
                        PropertyModel oPropertyModel = new PropertyModel();
                        // The lot is loaded again at click time rather than kept from
                        // UfPopulateForm. If it is null, nothing is requested and the activity
                        // stays open.
                        Lot oLot = await oPropertyModel.GetLot();

                        if (oLot != null)
                        {
                            Logger.Trace("[RangerPatrolAssignmentFragment:UfInitializeForm] oLot=" + oLot);

                            PatrolModel oPatrolModel = new PatrolModel();
                            // The alert and the close below run only after this request task
                            // completes. If it throws, the exception escapes the async click
                            // delegate before any alert is shown.
                            await oPatrolModel.RequestPatrolAssignment(oLot.CompanyLotID,
                                                                            bAllLotsForProperty);

                            IAlertManager<RangerAlertType> oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();

                            if (oAlertManager != null)
                            {
                                oAlertManager.Notify("Assignment Requested",
                                                         "Patrol assignment has been requested.",
                                                         RangerAlertType.Timed,
                                                         true);
                            }

                            // The null-conditional guards the case where the fragment is no longer
                            // attached to an activity after the awaits.
                            this.Activity?.Finish();
                        }
                    }
                };
            }
        }

        public override async Task
        UfPopulateForm()
        {
            Logger.Trace("[RangerPatrolAssignmentRequestFragment:UfPopulateForm]");

            PropertyModel oPropertyModel = new PropertyModel();
            // This loads the same lot that the submit handler requests for. If none is loaded,
            // both radio buttons keep their layout text.
            Lot oLot = await oPropertyModel.GetLot();

            if (oLot != null)
            {
                RadioButton oRadioLot = View.FindViewById<RadioButton>(Resource.Id.ranger_pp_lotdetail_patrolassignment_request_fragment_radio_lot);
                RadioButton oRadioProperty = View.FindViewById<RadioButton>(Resource.Id.ranger_pp_lotdetail_patrolassignment_request_fragment_radio_property);

                if (oRadioLot != null)
                {
                    // For example, a lot named North is shown as: Only Lot "North".
                    oRadioLot.Text = "Only Lot \"" + oLot.Name + "\"";
                }

                if (oRadioProperty != null)
                {
                    oRadioProperty.Text = "All Lots for Property \"" + oLot.PropertyName + "\"";
                }
            }
        }
    }
}
