using BririDex.Shared.Core.Diagnostics;
using System.Collections.Generic;
using System.Threading.Tasks;


using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.Violations
{
    /// <summary>
    /// Ranger Violation List Activitiy
    /// </summary>
    [Android.App.Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerViolationListActivity 
        :
        BaseFragmentActivity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RangerViolationListActivity()
        {
        }

        /// <summary>
        /// Initialize the screen
        /// </summary>
        public override void UfInitializeScreen(Android.OS.Bundle oBundle)
        {
            // This activity only sets its layout; the list is loaded by the fragment in that
            // layout.
            Logger.Trace("[RangerViolationListActivity:UfInitializeScreen]");

            // Load the appropriate screen
            SetContentView(global::Shared.Droid.Resource.Layout.ranger_pp_lotdetail_violations_list_activity);
        }

        /// <summary>
        /// Populate the screen
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            // Nothing is loaded here; the fragment does its own population.
            Logger.Trace("[RangerViolationListActivity:UfPopulateScreen]");
        }

        /// <summary>
        /// Pause the screen and save any state, etc before we leave.
        /// </summary>
        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerViolationListActivity:UfPauseScreen]");
        }

        /// <summary>
        /// Cleanup as we are backing out
        /// </summary>
        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerViolationListActivity:UfCleanupScreen]");
        }
    }
}
