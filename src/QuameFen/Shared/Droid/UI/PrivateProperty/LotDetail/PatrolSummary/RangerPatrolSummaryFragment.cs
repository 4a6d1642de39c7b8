/*
 * Shows one patrol's details in a fragment. UfPrepareForm inflates the layout, and UfPopulateForm
 * fetches a patrol through PatrolModel.GetPatrol and writes its fields into text views by resource
 * id. The account name gets the code appended in parentheses, and the garage height appears only
 * when the garage flag and both measurements are present. If no patrol comes back, the views keep
 * whatever the layout gave them.
 */
namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolSummary
{
    using System.Diagnostics;
    using System.Threading.Tasks;

    using Android.OS;
    using Android.Views;

    using BririDex.Shared.Core.Diagnostics;
    using BririDex.Shared.Droid.UI;

    using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
    using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;

    using global::Shared.Droid;

    public class RangerPatrolSummaryFragment : BaseFragment
    {
        public RangerPatrolSummaryFragment()
        {
            Logger.Trace("[RangerPatrolSummaryFragment:RangerPatrolSummaryFragment]");
        }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerPatrolSummaryFragment:UfPrepareForm]");

            // Passing false for attachToRoot leaves attaching to the fragment framework, which
            // adds the returned view to the container itself. Attaching it here as well would give
            // the view a parent twice.
            var view = oInflater.Inflate(Resource.Layout.ranger_pp_lotdetail_patrolsummary_fragment, oContainer, false);

            return view;
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerPatrolSummaryFragment:UfInitializeForm]");
        }

        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerPatrolSummaryFragment:UfPopulateForm]");

            // A fresh PatrolModel is made on each populate, and this call passes no id, so which
            // patrol is returned is decided inside GetPatrol.
            var patrolModel = new PatrolModel();

            var patrol = await patrolModel.GetPatrol();

            // With a null patrol, no text view is written.
            if (patrol != null)
            {
                var account = patrol.AccountName;

                // Length is read directly, so AccountCode must not be null here. For example, name
                // "North Lot" with code "N7" becomes "North Lot (N7)", while an empty code leaves
                // the name alone.
                if (patrol.AccountCode.Length > 0)
                {
                    account = string.Concat(account, " (", patrol.AccountCode, ")");
                }

                SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_account_text, account);
                SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_patroljobid_text, patrol.PatrolJobID.ToString());
                SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_jobdescription_text, patrol.JobDescription);
                SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_reason_text, patrol.Reason);
                SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_notes_text, patrol.Notes);
                SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_status_text, patrol.Status);
                SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_propertyname_text, patrol.PropertyName);
                SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_lotname_text, patrol.LotName);
                SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_address_text, patrol.PhysicalAddress);
                // The boolean flag is shown as the literal text Yes or No.
                SetTextViewValue(
                    Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_parkinggarage_text,
                    patrol.ParkingGarageFlag ? "Yes" : "No");

                // The default is empty, so the height view is blanked when there is no garage or
                // when either measurement is missing.
                var parkingGarageHeight = string.Empty;

                if (patrol.ParkingGarageFlag && patrol.ParkingGarageHeightFeet.HasValue
                    && patrol.ParkingGarageHeightInches.HasValue)
                {
                    // The nullable values are unwrapped and concatenated, so feet 7 and inches 2
                    // give "7 feet 2 inches".
                    parkingGarageHeight = string.Concat(
                        patrol.ParkingGarageHeightFeet.Value,
                        " feet ",
                        patrol.ParkingGarageHeightInches.Value,
                        " inches");
                }

                SetTextViewValue(
                    Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_parkinggarageheight_text,
                    parkingGarageHeight);
            }
        }
    }
}
