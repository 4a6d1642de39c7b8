/*
 * Hosts the Android patrol detail screen. Initialization sets the patrol detail activity layout as
 * the content view, while the populate, pause and cleanup hooks only write trace entries to the
 * log.
 */
using Android.App;
using Android.OS;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using BririDex.Shared.Droid.Diagnostics;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolDetail
{
    /// <summary>
    /// Declaring Orientation and ScreenSize as handled means Android does not recreate the activity
    /// on rotation or screen resizing, so these lifecycle hooks are not re-run for those events.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerPatrolDetailActivity : BaseFragmentActivity
    {
        public RangerPatrolDetailActivity()
        {
            Logger.Trace("[RangerPatrolDetailActivity:RangerPatrolDetailActivity]");
        }

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerPatrolDetailActivity:UfInitializeScreen]");

            SetContentView(global::Shared.Droid.Resource.Layout.ranger_pp_lotdetail_patroldetail_activity);
        }

        /// <summary>
        /// No data is read here; the patrol fields are loaded and shown by
        /// RangerPatrolDetailFragment.UfPopulateForm.
        /// </summary>
        public async override Task UfPopulateScreen()
        {
            Logger.Trace("[RangerPatrolDetailActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerPatrolDetailActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerPatrolDetailActivity:UfCleanupScreen]");
        }
    }
}
