using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using System;
using System.Text;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolStatus
{
    /// <summary>
    /// Orientation and screen size changes are handled by the activity itself, so rotating the
    /// device does not restart it. AdjustResize shrinks the layout to make room for the soft
    /// keyboard.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_lotdetail_patrolstatus_edit_activity_title", WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class RangerEditPatrolStatusActivity : BaseFragmentActivity
    {
        // ----------------------------------------------------------------------
        // RangerEditPatrolStatusActivity
        // 
        // Standard Activity constructor.
        // ----------------------------------------------------------------------

        public RangerEditPatrolStatusActivity()
        {
        }

        // ----------------------------------------------------------------------
        // UfInitializeScreen
        // 
        // Called by OutR.Net. Use this if you need to perform any initialization
        // before calling UfPopulateScreen.
        // ----------------------------------------------------------------------

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerEditPatrolStatusActivity:UfInitializeScreen]");

            // The title is set in code as well as in the Label, so the action bar shows this text
            // whatever the base class sets.
            ActionBar.Title = Resources.GetString(Resource.String.ranger_pp_lotdetail_patrolstatus_edit_activity_title);

            // The title is set before the content view; both are done here so they are in place
            // before UfPopulateScreen runs.
            SetContentView(Resource.Layout.ranger_pp_lotdetail_patrolstatus_edit_activity);           
        }

        // ----------------------------------------------------------------------
        // UfPopulateScreen
        // 
        // Called by OutR.Net. Use this to populate the screen.
        // ----------------------------------------------------------------------

        public override async Task UfPopulateScreen()
        {
            // Nothing to populate at this level, so this returns a completed task straight away.
            Logger.Trace("[RangerEditPatrolStatusActivity:UfPopulateScreen]");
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
            // No changes are saved when this screen is paused; anything added here runs each time
            // the screen goes to the backstack.
            Logger.Trace("[RangerEditPatrolStatusActivity:UfPauseScreen]");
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
            // No cleanup is needed once the screen has been destroyed; only the trace entry is
            // written.
            Logger.Trace("[RangerEditPatrolStatusActivity:UfCleanupScreen]");
        }       
    }
}
