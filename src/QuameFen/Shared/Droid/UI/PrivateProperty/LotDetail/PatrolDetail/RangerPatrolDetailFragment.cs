/*
 * Shows read-only details of one patrol. The fragment inflates its layout without attaching it to
 * the container. On population it fetches the patrol through PatrolModel and writes each field to
 * its text view. The account name and code are joined, and the parking garage flag and height are
 * turned into readable text. When no patrol is returned, no view is written.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using BririDex.Shared.Droid;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Droid.UI;
using System;
using BririDex.Shared.Droid.Diagnostics;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolDetail
{
    public class RangerPatrolDetailFragment : BaseFragment
    {
        public RangerPatrolDetailFragment()
        {
            Logger.Trace("[RangerPatrolDetailFragment:RangerPatrolDetailFragment]");
        }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerPatrolDetailFragment:UfPrepareForm]");

            // attachToRoot is false because the framework adds the returned view to the container
            // itself; attaching it here as well would give the view a second parent.
            return oInflater.Inflate(global::Shared.Droid.Resource.Layout.ranger_pp_lotdetail_patroldetail_fragment, oContainer, false);
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerPatrolDetailFragment:UfInitializeForm]");
        }

        public async override Task UfPopulateForm()
        {
            Logger.Trace("[RangerPatrolDetailFragment:UfPopulateForm]");

            // A new PatrolModel is created on every population, and GetPatrol takes no argument,
            // so the model alone decides which patrol is returned.
            PatrolModel oPatrolModel = new PatrolModel();
            QuameFen.Shared.Core.Database.PrivateProperty.Patrols.Patrol oPatrol = await oPatrolModel.GetPatrol();
            if (oPatrol != null)
            {
                string sAccountNameAndCode = oPatrol.AccountName;
                // The code is appended only when it is non-empty: name "North Lot" with code "A12"
                // shows "North Lot (A12)", while an empty code shows just "North Lot".
                if (oPatrol.AccountCode.Length > 0)
                {
                    sAccountNameAndCode += " (" + oPatrol.AccountCode + ")";
                }

                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_account_text, sAccountNameAndCode);
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_patroljobid_text, oPatrol.PatrolJobID.ToString());
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_jobdescription_text, oPatrol.JobDescription);
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_reason_text, oPatrol.Reason);
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_notes_text, oPatrol.Notes);
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_status_text, oPatrol.Status);
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_propertyname_text, oPatrol.PropertyName);
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_lotname_text, oPatrol.LotName);
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_address_text, oPatrol.PhysicalAddress);

                // The flag is shown as "Yes" or "No" instead of the raw boolean.
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_parkinggarage_text, (oPatrol.ParkingGarageFlag) ? "Yes" : "No");

                // Height stays empty unless the garage flag is set and both feet and inches have
                // values. For example, 7 and 2 give "7 feet 2 inches", while feet with no inches
                // leaves it blank.
                string sParkingGarageHeight = string.Empty;
                if (oPatrol.ParkingGarageFlag)
                {
                    if (oPatrol.ParkingGarageHeightFeet.HasValue)
                    {
                        if (oPatrol.ParkingGarageHeightInches.HasValue)
                        {
                            sParkingGarageHeight = (oPatrol.ParkingGarageHeightFeet.Value).ToString() + " feet " + (oPatrol.ParkingGarageHeightInches.Value).ToString() + " inches";
                        }
                    }
                }

                // The height view is written whenever a patrol exists, with an empty string when
                // any of the conditions above fails.
                SetTextViewValue(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_patroldetail_fragment_parkinggarageheight_text, sParkingGarageHeight);
            }
        }
    }
}
