using BririDex.Shared.Core.Diagnostics;
using System.Threading.Tasks;


using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.LotSummary
{
    /// <summary>
    /// Ranger LotSummary Activitiy
    /// </summary>
    [Android.App.Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerLotSummaryActivity 
        :
        BaseFragmentActivity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RangerLotSummaryActivity()
        {
            Logger.Trace("[RangerLotSummaryActivity:RangerLotSummaryActivity]");
        }

        /// <summary>
        /// Initialize the screen
        /// </summary>
        public override void UfInitializeScreen(Android.OS.Bundle oBundle)
        {
            // This activity only sets its layout; the lot details are filled in by the fragment in
            // that layout.
            Logger.Trace("[RangerLotSummaryActivity:UfInitializeScreen]");

            // Load the appropriate screen
            SetContentView(global::Shared.Droid.Resource.Layout.ranger_pp_lotdetail_lotsummary_activity);
        }

        /// <summary>
        /// Populate the screen
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            // Nothing is loaded here; the fragment does its own population.
            Logger.Trace("[RangerLotSummaryActivity:UfPopulateScreen]");
        }

        /// <summary>
        /// Pause the screen and save any state, etc before we leave.
        /// </summary>
        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerLotSummaryActivity:UfPauseScreen]");
        }

        /// <summary>
        /// Cleanup as we are backing out
        /// </summary>
        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerLotSummaryActivity:UfCleanupScreen]");
        }
    }
}
