/*
 * Shows the active patrol's status and status time and opens the edit-status screen from an edit
 * button. UfPrepareForm inflates the layout, UfInitializeForm wires the button through the
 * fragment's View, so it relies on that inflated layout already being in place, and UfPopulateForm
 * loads the patrol and fills two text views.
 */
using Android.OS;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using BririDex.Shared.Droid.UI;
using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolStatus
{
    public class RangerPatrolStatusFragment : BaseFragment
    {
        // ----------------------------------------------------------------------
        // RangerPatrolStatusFragment
        // 
        // Standard Fragment constructor.
        // ----------------------------------------------------------------------

        public RangerPatrolStatusFragment()
        {
            Logger.Trace("[RangerPatrolStatusFragment:RangerPatrolStatusFragment]");
        }

        // ----------------------------------------------------------------------
        // UfPrepareForm
        // 
        // Called by OutR.Net. Use this to specify the layout that should be 
        // used with this fragment.
        // ----------------------------------------------------------------------

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerPatrolStatusFragment:UfPrepareForm]");

            // Passing false returns the view without adding it to oContainer, because the fragment
            // system attaches the returned view itself.
            return oInflater.Inflate(Resource.Layout.ranger_pp_lotdetail_patrolstatus_fragment, oContainer, false);
        }

        // ----------------------------------------------------------------------
        // UfInitializeForm
        // 
        // Called by OutR.Net. Use this to initialize on screen UI elements.
        // ----------------------------------------------------------------------

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerPatrolStatusFragment:UfInitializeForm]");

            // If the layout has no view with this id, the result is null and the button is simply
            // left unwired.
            var oButtonEdit = View.FindViewById<Button>(Resource.Id.ranger_pp_lotdetail_patrolstatus_fragment_edit_button);
                        
            if(oButtonEdit != null)
            {
                oButtonEdit.Click += delegate
                {     
                    // Returns early when EventLimiter.IsEventTooSoon is true for this button, so
                    // such a click starts no activity.
                    if(EventLimiter.IsEventTooSoon(oButtonEdit))
                        return;

                    Logger.Trace("[RangerPatrolStatusFragment:UfInitializeForm] Edit Clicked!");
                       
                    // The intent carries no extras, so the edit screen receives no patrol data
                    // from here.
                    var oIntent = new Intent(Activity, typeof(RangerEditPatrolStatusActivity));

                    StartActivity(oIntent);
                };
            }
        }

        // ----------------------------------------------------------------------
        // UfPopulateForm
        // 
        // Called by OutR.Net. Use this to populate on screen UI elements.
        // ----------------------------------------------------------------------

        public override async Task UfPopulateForm()
        {
            // When GetPatrol returns null, neither text view is touched, so both keep whatever
            // text the layout or an earlier populate left.
            Logger.Trace("[RangerPatrolStatusFragment:UfPopulateForm]");
       
            // Set private property model.

            var oPatrolModel = new PatrolModel();

            // Retrieve the active patrol.

            Patrol oPatrol = await oPatrolModel.GetPatrol();

            // Act upon the result.

            if (oPatrol != null)
            {
                // Handle changes to the status.

                var oStatusCodeTable = new LotPatrolStatusCodeTable(null);

                // Match looks up the stored status code in the code table; an unknown code gives
                // null, and the status text is then shown blank.
                var oStatusDescription = oStatusCodeTable.Match(oPatrol.Status);

                var sStatusDescription = (oStatusDescription != null) ? oStatusDescription.Display : String.Empty;

                SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patrolstatus_fragment_status_text, sStatusDescription);

                // Handle changes to the status time.

                string sStatusTimeDescription = String.Empty;

                // StatusTime is nullable; the text reads short time, " on ", then short date, both
                // in the current culture's formats.
                if (oPatrol.StatusTime != null)
                    sStatusTimeDescription = oPatrol.StatusTime.Value.ToShortTimeString() + " on " + oPatrol.StatusTime.Value.ToShortDateString();

                // Set even when empty, so a patrol without a status time clears the view.
                SetTextViewValue(Resource.Id.ranger_pp_lotdetail_patrolstatus_fragment_statustime_text, sStatusTimeDescription);                
            }
        }
    }
}
