/*
 * Hosts the screen for editing a violation's status and driver notes. The activity sets the edit
 * layout at initialization. Its populate, pause and cleanup hooks only write trace entries, so no
 * editing work happens in this class.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.ViewCoordination;

using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Droid.UI.Common;

using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationStatus
{
  /// <summary>
  /// The title comes from a string resource. Handling orientation and screen size changes itself
  /// keeps the activity from being recreated on rotation.
  /// </summary>
  [Activity(Label = "@string/ranger_pp_violation_violation_status_label", WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
  public class RangerEditViolationStatusActivity : BaseFragmentActivity
  {
    public RangerEditViolationStatusActivity() : base()
    {
    }

    /// <summary>
    /// Initialize the form
    /// </summary>
    /// <param name="oBundle">Extras bundle</param>
    public override void UfInitializeScreen(Bundle oBundle)
    {
      Logger.Trace("[RangerEditViolationStatusActivity:UfInitializeScreen]");
      // Setting the layout is the only initialization this activity performs.
      this.SetContentView(Resource.Layout.ranger_pp_violationdetail_violationstatus_edit_activity);
    }

    /// <summary>
    /// Populate the form
    /// </summary>
    public async override Task UfPopulateScreen()
    {
      // There is no data to load at the activity level; population only traces.
      Logger.Trace("[RangerEditViolationStatusActivity:UfPopulateScreen]");
    }

    /// <summary>
    /// Suspend the screen
    /// </summary>
    public override void UfPauseScreen()
    {
      Logger.Trace("[RangerEditViolationStatusActivity:UfPauseScreen]");
    }

    /// <summary>
    /// Cleanup the screen
    /// </summary>
    public override void UfCleanupScreen()
    {
      Logger.Trace("[RangerEditViolationStatusActivity:UfCleanupScreen]");
    }
  }
}
