/*
 * Android activity that shows the patrol assignment request layout. UfInitializeScreen sets the
 * content view, and the other lifecycle overrides only trace. Because orientation and screen size
 * are declared as handled configuration changes, rotating the device does not recreate the
 * activity. AdjustResize resizes the window when the soft keyboard opens.
 */
using System.Threading.Tasks;

using Android.OS;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.UI;
using BririDex.Shared.Core.UI.EventLimiter;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.ViewCoordination;

using QuameFen.Shared.Core.Models.PrivateProperty.Properties;
using QuameFen.Shared.Core.Database.PrivateProperty.Properties;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Droid.UI.Common;

using Shared.Droid;

using TinyIoC;
using BririDex.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.UI.Alert;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolAssignment
{
    [Activity(Label = "@string/ranger_pp_lotdetail_patrolassignment_request_activity_title", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class RangerPatrolAssignmentRequestActivity : BaseFragmentActivity
    {
        public RangerPatrolAssignmentRequestActivity()
        {
            // EMPTY
        }

        /// IMPLEMENTATION OF ABSTRACT/VIRTUAL METHODS

        public override void
        UfInitializeScreen(Bundle oBundle)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerPatrolAssignmentRequestActivity:UfInitializeScreen]");

            // The layout must be set here, during screen initialization, so that the views it
            // contains exist before anything looks them up.
            this.SetContentView(Resource.Layout.ranger_pp_lotdetail_patrolassignment_request_activity);
        }

        public override async Task
        UfPopulateScreen()
        {
            Logger.Trace("[RangerPatrolAssignmentRequestActivity:UfPopulateScreen]");
        }

        public override void
        UfPauseScreen()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerPatrolAssignmentRequestActivity:UfPauseScreen]");
        }

        public override void
        UfCleanupScreen()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[RangerPatrolAssignmentRequestActivity:UfCleanupScreen]");
        }
    }
}
