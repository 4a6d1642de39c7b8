/*
 * Hosts the patrol assignment screen. The activity's only real work is in UfInitializeScreen,
 * which sets its content view from the patrol assignment activity layout. The populate, pause and
 * cleanup hooks do nothing beyond writing a trace log.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using QuameFen.Shared.Droid.UI.Main;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using Resource = global::Shared.Droid.Resource;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolAssignment
{
    /// <summary>
    /// Listing Orientation and ScreenSize as handled configuration changes stops Android from
    /// destroying and recreating the activity when the device rotates, so the same instance and its
    /// hosted content carry on across the turn.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerPatrolAssignmentActivity : BaseFragmentActivity
    {
        public RangerPatrolAssignmentActivity()
        {
            Logger.Trace("[RangerPatrolAssignmentActivity:RangerPatrolAssignmentActivity]");
        }

        public override void UfInitializeScreen (Bundle oBundle)
        {
            Logger.Trace("[RangerPatrolAssignmentActivity:UfInitializeScreen]");
            // This layout is the only content set anywhere in the activity, so everything visible
            // on this screen comes from it.
            SetContentView(Resource.Layout.ranger_pp_lotdetail_patrolassignment_activity);
        }

        /// <summary>
        /// Marked async but never awaits, so it runs synchronously and returns an already completed
        /// task.
        /// </summary>
        public async override Task UfPopulateScreen ()
        {
            Logger.Trace("[RangerPatrolAssignmentActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen ()
        {
            Logger.Trace("[RangerPatrolAssignmentActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen ()
        {
            Logger.Trace("[RangerPatrolAssignmentActivity:UfCleanupScreen]");
        }
    }
}
