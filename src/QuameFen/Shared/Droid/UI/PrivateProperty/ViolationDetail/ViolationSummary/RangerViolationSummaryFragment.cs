/*
 * Shows a read-only summary of one violation and offers an edit button that opens the edit
 * activity. UfPrepareForm inflates the layout, UfInitializeForm wires the edit click, and
 * UfPopulateForm loads the violation through a new ViolationModel and fills the text views.
 * Offline violations are treated specially in two places: their ID is shown as "Not Available" and
 * the edit button is hidden. If no violation is returned, the form keeps whatever the layout
 * already holds.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

using Resource = global::Shared.Droid.Resource;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationSummary
{
    /// <summary>
    /// Fragment for the Ranger violation summary.
    /// </summary>
    public class RangerViolationSummaryFragment : BririDex.Shared.Droid.UI.BaseFragment
    {
        public RangerViolationSummaryFragment() : base()
        {
            Logger.Trace("[RangerViolationSummaryFragment:RangerViolationSummaryFragment]");
        }

        #region Loading Form and Setting Site Information

        /// <summary>
        /// Passing false as the last argument uses the container only for layout parameters and
        /// returns the view unattached, leaving attachment to the fragment framework.
        /// </summary>
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerViolationSummaryFragment:UfPrepareForm]");

            // Inflate the layout for this fragment
            return oInflater.Inflate(Resource.Layout.ranger_pp_violationdetail_violationsummary_fragment, oContainer, false);
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerViolationSummaryFragment:UfInitializeForm]");
            // If the layout has no edit button, no click handler is attached.
            Button oButtonEdit = this.View.FindViewById<Button>(Resource.Id.ranger_pp_violationdetail_violationsummary_fragment_edit_button);

            if (oButtonEdit != null)
            {
                oButtonEdit.Click += (a, p) =>
                {
                    // Clicks for which EventLimiter.IsEventTooSoon returns true for this button
                    // are ignored.
                    if (EventLimiter.IsEventTooSoon(oButtonEdit) == false)
                    {
                        Logger.Trace("[RangerViolationSummaryFragment:UfInitializeForm] Edit Clicked!");

                        // Open the violation form.
                        Intent oIntent = new Intent(this.Activity, typeof(RangerEditViolationSummaryActivity));
                        StartActivity(oIntent);
                    }
                };
            }
        }

        public async override Task UfPopulateForm()
        {
            Logger.Trace("[RangerViolationSummaryFragment:UfPopulateForm]");

            // Get the violation model from the service.
            QuameFen.Shared.Core.Models.PrivateProperty.Violations.ViolationModel oViolationModel = new QuameFen.Shared.Core.Models.PrivateProperty.Violations.ViolationModel();
            // A fresh model is created on each populate, and the violation it returns is not kept
            // in a field.
            QuameFen.Shared.Core.Database.PrivateProperty.Violations.Violation oViolation = await oViolationModel.GetViolation();

            if (oViolation != null)
            {
                string sViolationId = null;

                // Only violations that are not offline show their ViolationID. For example, an
                // offline violation displays "Not Available" in the ID field.
                if (oViolation.IsOfflineViolation() == false)
                {
                    sViolationId = oViolation.ViolationID.ToString();
                }
                else
                {
                    sViolationId = "Not Available";
                }

                // Set all of the fields.
                this.SetTextViewValue(Resource.Id.ranger_pp_violationdetail_violationsummary_fragment_violationid_text, StringUtilities.ForceString(sViolationId));
                this.SetTextViewValue(Resource.Id.ranger_pp_violationdetail_violationsummary_fragment_vehicledescription_text, oViolation.VehicleDescription);
                this.SetTextViewValue(Resource.Id.ranger_pp_violationdetail_violationsummary_fragment_vin_text, oViolation.Vin);
                this.SetTextViewValue(Resource.Id.ranger_pp_violationdetail_violationsummary_fragment_licenseplate_text, oViolation.GetFormattedLicensePlate("No License Plate"));
                this.SetTextViewValue(Resource.Id.ranger_pp_violationdetail_violationsummary_fragment_casenumber_text, oViolation.CaseNumber);
                this.SetTextViewValue(Resource.Id.ranger_pp_violationdetail_violationsummary_fragment_violationdescription_text, oViolation.ViolationDescription);
                this.SetTextViewValue(Resource.Id.ranger_pp_violationdetail_violationsummary_fragment_violationaddress_text, oViolation.GetFormattedAddress("No Address"));

                // The button is looked up again here because its visibility depends on the loaded
                // violation, which UfInitializeForm does not have.
                Button oButtonEdit = this.View.FindViewById<Button>(Resource.Id.ranger_pp_violationdetail_violationsummary_fragment_edit_button);

                if (oButtonEdit != null)
                {
                    // Check to see if its an offline violation, and if it is, hide the edit button
                    if (oViolation.IsOfflineViolation() == true)
                    {
                        // Offline violations cannot be edited from this screen. Gone removes the
                        // button from the layout rather than just making it invisible.
                        oButtonEdit.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        // Setting Visible explicitly restores the button if an earlier populate
                        // had hidden it.
                        oButtonEdit.Visibility = ViewStates.Visible;
                    }
                }
            }
        }

        #endregion
    }
}
