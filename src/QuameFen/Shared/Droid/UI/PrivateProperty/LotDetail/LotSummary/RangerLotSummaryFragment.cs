/*
 * Shows one lot's summary: UfPrepareForm inflates the layout, and UfPopulateForm loads the current
 * lot through PropertyModel.GetLot and writes its fields into text views. Nullable flags are shown
 * as "YES" or "NO", and the parking garage flag also shows its formatted height. The lot's
 * coordinates are copied into a DrivingDirectionListener that is attached to the directions
 * button. Tapping that button opens navigation through MapManager, but only when both coordinates
 * are present. When no lot is found, only a trace is logged and the layout is left as inflated.
 */
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.UI.ViewCoordination;
using System;
using System.Threading.Tasks;


using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.DeviceServices;
using BririDex.Shared.Droid;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using QuameFen.Shared.Core.Database.PrivateProperty.Properties;
using QuameFen.Shared.Core.Models.PrivateProperty.Properties;
using QuameFen.Shared.Droid.UI.Common;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.LotSummary
{
    /// <summary>
    /// Ranger Lot Summary Fragment
    /// </summary>
    public class RangerLotSummaryFragment 
        :
        BaseFragment
    {
        /// <summary>
        /// Driving Direction Listener
        /// </summary>
        protected class DrivingDirectionListener 
            :
            Java.Lang.Object, 
            View.IOnClickListener
        {
            public DrivingDirectionListener()
            {
            }

            /// <summary>
            /// Null means the lot has no usable location. These are set once, when the listener is
            /// created, and the listener never reloads them.
            /// </summary>
            public double? Latitude { get; set; }
            public double? Longitude { get; set; }

            /// <summary>
            /// On Click for View
            /// </summary>
            public void OnClick(View v)
            {
                Logger.Trace("[RangerLotSummaryFragment:DrivingDirectionListener:OnClick]");

                // Both values must be present. If either is null, the tap is ignored without any
                // message to the user.
                if ((Latitude != null) && (Longitude != null))
                {
                    // Request that the MapManager open the Maps application and display our destination.
                    var oMapManager = new MapManager();
                    // The coordinates are handed over as strings made by the default ToString of
                    // each double.
                    oMapManager.ShowNavigation(Latitude.Value.ToString(), Longitude.Value.ToString());
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RangerLotSummaryFragment()
        {
            Logger.Trace("[RangerLotSummaryFragment:RangerLotSummaryFragment]");
        }

        /// <summary>
        /// Prepare the form for popluation
        /// </summary>
        /// <returns>view built</returns>
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Android.OS.Bundle oBundle)
        {
            Logger.Trace("[RangerLotSummaryFragment:UfPrepareForm]");
            // attachToRoot is false, so the container only supplies layout parameters and the
            // fragment system attaches the returned view itself.
            return (oInflater.Inflate(global::Shared.Droid.Resource.Layout.ranger_pp_lotdetail_lotsummary_fragment, oContainer, false));
        }

        /// <summary>
        /// Initialize the form before population
        /// </summary>
        public override void UfInitializeForm(View view, Android.OS.Bundle savedInstanceState)
        {
            // Nothing needs setting up ahead of time, because every field and the button listener
            // are set in UfPopulateForm once the lot is loaded.
            Logger.Trace("[RangerLotSummaryFragment:UfInitializeForm]");
        }

        /// <summary>
        /// Populate the data for the form
        /// </summary>
        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerLotSummaryFragment:UfPopulateForm]");

            // Load the current lot
            var oModel = new PropertyModel();
            // When this returns null, no field is updated and the directions button gets no
            // listener.
            var oLot = await oModel.GetLot();
            if (oLot != null)
            {
                // Update the fields
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_lotsummary_fragment_companylotid_text, oLot.CompanyLotID.ToString());
                // These strings are passed through as stored, with no fallback text.
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_lotsummary_fragment_corporationname_text, oLot.CorporationName);
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_lotsummary_fragment_businessunitname_text, oLot.BusinessUnitName);
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_lotsummary_fragment_lotname_text, oLot.Name);
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_lotsummary_fragment_address_text, oLot.PhysicalAddress);
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_lotsummary_fragment_notes_text, oLot.Notes);

                // The nullable flag is compared with "== true", so both null and false show "NO".
                // For example, a true flag shows "YES  (Height: …)" with two spaces before the
                // parenthesis.
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_lotsummary_fragment_parkinggarage_text, (oLot.ParkingGarageFlag == true) ? $"YES  (Height: {oLot.GetFormattedParkingGarageHeight()})" : "NO");
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_lotsummary_fragment_permitsrequired_text, (oLot.PermitsRequiredFlag == true) ? "YES" : "NO");

                // All five security flags follow the same rule, so an unknown (null) value reads
                // as "NO".
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_lotsummary_fragment_lotsecurity_text, (oLot.LotSecurityFlag == true) ? "YES" : "NO");
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_lotsummary_fragment_cameras_text, (oLot.CamerasFlag == true) ? "YES" : "NO");
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_lotsummary_fragment_guarded_text, (oLot.GuardedFlag == true) ? "YES" : "NO");
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_lotsummary_fragment_gated_text, (oLot.GatedFlag == true) ? "YES" : "NO");
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_lotsummary_fragment_othersecurity_text, (oLot.OtherSecurityFlag == true) ? "YES" : "NO");

                // Wire up the driving directions listener
                var oDrivingDirectionsButton = View.FindViewById<Button>(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_lotsummary_fragment_drivingdirections_button);
                // If the layout has no directions button, the lookup returns null and the rest of
                // the summary still fills in.
                if (oDrivingDirectionsButton != null)
                {
                    // A view keeps only one click listener, so each repopulation replaces the
                    // earlier listener with one holding the current lot's coordinates.
                    oDrivingDirectionsButton.SetOnClickListener(new DrivingDirectionListener() { Latitude = oLot.PhysicalLatitude, Longitude = oLot.PhysicalLongitude });
                }
            }
            else
            {
                // The screen keeps the text from the inflated layout.
                Logger.Trace("[RangerLotSummaryFragment:UfPopulateForm] Lot is NULL");
            }
        }
    }
}
