/*
 * Shows whether a patrol is assigned to the lot and offers a button to request one. UfPrepareForm
 * inflates the fragment layout. UfInitializeForm finds the assign button through the fragment's
 * View and wires it to start RangerPatrolAssignmentRequestActivity. UfPopulateForm then loads the
 * lot and the patrol from new model instances, writes Yes or No, and shows the button only when no
 * patrol exists.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using QuameFen.Shared.Core.Models.PrivateProperty.Properties;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using Resource = global::Shared.Droid.Resource;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolAssignment
{
    public class RangerPatrolAssignmentFragment : BaseFragment
    {
        public RangerPatrolAssignmentFragment()
        {
            Logger.Trace("[RangerPatrolAssignmentFragment:RangerPatrolAssignmentFragment]");
            // Starts true and is cleared only at the end of UfPopulateForm. Being protected, it
            // tells subclasses whether a first populate has completed.
            PopulateFirstTime = true;
        }

        protected bool PopulateFirstTime { get; set; }

        public override View UfPrepareForm (LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerPatrolAssignmentFragment:UfPrepareForm]");
            return oInflater.Inflate(Resource.Layout.ranger_pp_lotdetail_patrolassignment_fragment, oContainer, false);
        }

        public override void UfInitializeForm (View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerPatrolAssignmentFragment:UfInitializeForm]");

            Button oButtonAssign = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_patrolassignment_fragment_assignment_button);
            // A layout without the button is tolerated: no handler is attached and the screen
            // simply offers no way to request an assignment.
            if (oButtonAssign != null)
            {
                oButtonAssign.Click += (object sender, EventArgs e) =>
                {
                    // Clicks that EventLimiter reports as too soon after an earlier one on this
                    // button are dropped, so rapid taps do not stack several request activities.
                    if (!EventLimiter.IsEventTooSoon(oButtonAssign))
                    {
                        Logger.Trace("[RangerPatrolAssignmentFragment:UfInitializeForm] Assign Clicked!");

                        // The request screen is started without extras, so it has to find its own
                        // context.
                        Intent oIntent = new Intent(Activity, typeof(RangerPatrolAssignmentRequestActivity));
                        StartActivity(oIntent);
                    }
                };
            }
        }

        public async override Task UfPopulateForm ()
        {
            Logger.Trace("[RangerPatrolAssignmentFragment:UfPopulateForm]");

            var oPropertyModel = new PropertyModel();
            var oLot = await oPropertyModel.GetLot();

            var oPatrolModel = new PatrolModel();
            var oPatrol = await oPatrolModel.GetPatrol();

            // A patrol counts as assigned whenever GetPatrol returns any non-null object. For
            // example, null gives "No" and a visible button, while any patrol gives "Yes" and
            // hides it.
            var bAssigned = (oPatrol != null) ? true : false;

            SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patrolassignment_fragment_assignment_text, bAssigned ? "Yes" : "No");

            var oButtonAssign = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_patrolassignment_fragment_assignment_button);
            if (oButtonAssign != null)
            {
                if (bAssigned)
                {
                    // Invisible rather than Gone keeps the button's space in the layout, so the
                    // surrounding views do not shift when the assignment state changes.
                    oButtonAssign.Visibility = ViewStates.Invisible;
                }
                else
                {
                    oButtonAssign.Visibility = ViewStates.Visible;
                }
            }
                
            // Cleared only if both awaited loads complete. An exception from either model call
            // leaves it true.
            PopulateFirstTime = false;
        }
    }
}
