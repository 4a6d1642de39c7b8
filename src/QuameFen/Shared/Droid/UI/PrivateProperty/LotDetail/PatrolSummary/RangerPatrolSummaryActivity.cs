/*
 * Hosts the patrol summary screen as an Android activity. The constructor and every Uf override
 * only trace their calls, except UfInitializeScreen, which also loads the
 * ranger_pp_lotdetail_patrolsummary_activity layout.
 */
namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolSummary
{
    using System.Diagnostics;
    using System.Threading.Tasks;

    using Android.OS;

    using BririDex.Shared.Core.Diagnostics;
    using BririDex.Shared.Droid.UI;

    using global::Shared.Droid;

    /// <summary>
    /// With Orientation and ScreenSize handled by the activity itself, Android does not destroy and
    /// recreate it on rotation. This attribute sets no Label, unlike the app events activity.
    /// </summary>
    [Android.App.Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerPatrolSummaryActivity : BaseFragmentActivity
    {
        /// <summary>
        /// Android creates activities through their public parameterless constructor, so this trace
        /// records each instance it makes.
        /// </summary>
        public RangerPatrolSummaryActivity()
        {
            Logger.Trace("[RangerPatrolSummaryActivity:RangerPatrolSummaryActivity]");
        }

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerPatrolSummaryActivity:UfInitializeScreen]");
            this.SetContentView(Resource.Layout.ranger_pp_lotdetail_patrolsummary_activity);
        }

        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerPatrolSummaryActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerPatrolSummaryActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerPatrolSummaryActivity:UfCleanupScreen]");
        }
    }
}
