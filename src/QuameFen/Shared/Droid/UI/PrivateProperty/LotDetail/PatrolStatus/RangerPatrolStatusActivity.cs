using Android.App;
using Android.OS;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Database.Common;
using QuameFen.Shared.Core.Database.PrivateProperty;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using BririDex.Shared.Droid;
using BririDex.Shared.Droid.UI;
using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolStatus
{
    /// <summary>
    /// Host screen for the patrol status view. It only sets its layout and logs each lifecycle
    /// step; any loading of patrol data happens in the layout's contents rather than here.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerPatrolStatusActivity : BaseFragmentActivity
    {
        // ----------------------------------------------------------------------
        // RangerPatrolStatusActivity
        // 
        // Standard Activity constructor.
        // ----------------------------------------------------------------------

        public RangerPatrolStatusActivity()
        {
            // The trace text names class and member in brackets so log lines can be matched to the
            // step that wrote them; keep that form when adding new steps.
            Logger.Trace("[RangerPatrolStatusActivity:RangerPatrolStatusActivity]");
        }

        // ----------------------------------------------------------------------
        // UfInitializeScreen
        // 
        // Called by OutR.Net. Use this if you need to perform any initialization
        // before calling UfPopulateScreen.
        // ----------------------------------------------------------------------

        public override void UfInitializeScreen(Bundle oBundle)
        {
            // The layout must be set here, before UfPopulateScreen runs, because nothing is on
            // screen until SetContentView has been called.
            Logger.Trace("[RangerPatrolStatusActivity:UfInitializeScreen]");

            // Set the content view.

            SetContentView(Resource.Layout.ranger_pp_lotdetail_patrolstatus_activity);
        }

        // ----------------------------------------------------------------------
        // UfPopulateScreen
        // 
        // Called by OutR.Net. Use this to populate the screen.
        // ----------------------------------------------------------------------

        public override async Task UfPopulateScreen()
        {
            // Nothing to populate at this level, so this returns a completed task straight away
            // and never awaits.
            Logger.Trace("[RangerPatrolStatusActivity:UfPopulateScreen]");
        }

        // ----------------------------------------------------------------------
        // UfPauseScreen
        // 
        // Called by OutR.Net. Use this to perform any tasks required prior to
        // the Activity being placed in the backstack. Ex: Sending something to
        // an external web service, updating configuration information, etc...
        // ----------------------------------------------------------------------

        public override void UfPauseScreen()
        {
            // No state is saved before the screen goes to the backstack; anything added here runs
            // every time the officer leaves the screen.
            Logger.Trace("[RangerPatrolStatusActivity:UfPauseScreen]");
        }

        // ----------------------------------------------------------------------
        // UfCleanupScreen
        // 
        // Called by OutR.Net. This is for any last minute cleanup tasks that must
        // be performed once the Activity has been destroyed and is no longer
        // in the backstack. Ex: Let all classes know that this person has
        // now signed out.
        // ----------------------------------------------------------------------

        public override void UfCleanupScreen()
        {
            // Nothing to release once the screen has been destroyed; the call is kept only so the
            // step shows up in the trace log.
            Logger.Trace("[RangerPatrolStatusActivity:UfCleanupScreen]");
        }
    }
}
