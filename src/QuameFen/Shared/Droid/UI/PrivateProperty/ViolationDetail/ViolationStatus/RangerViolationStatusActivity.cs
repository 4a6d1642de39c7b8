/*
 * Hosts the violation status screen. The activity sets its layout when initialized. Otherwise it
 * only writes trace entries from its constructor and from its populate, pause and cleanup hooks.
 */
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;
using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationStatus
{
  /// <summary>
  /// Uses a string resource for the title and handles orientation and screen size changes itself,
  /// so rotation does not recreate the activity.
  /// </summary>
  [Activity(Label = "@string/ranger_pp_violation_violation_status_label", WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
  public class RangerViolationStatusActivity : BaseFragmentActivity
  {
    public RangerViolationStatusActivity() : base()
    {
      // Tracing at construction records when the activity is instantiated, before any lifecycle
      // hook runs.
      Logger.Trace("[RangerViolationStatusActivity:RangerViolationStatusActivity]");
    }

    /// <summary>
    /// Initialize the form
    /// </summary>
    /// <param name="oBundle">Extras bundle</param>
    public override void UfInitializeScreen(Bundle oBundle)
    {
      Logger.Trace("[RangerViolationStatusActivity:UfInitializeScreen]");
      this.SetContentView(Resource.Layout.ranger_pp_violationdetail_violationstatus_activity);
    }

    /// <summary>
    /// Populate the form
    /// </summary>
    public async override Task UfPopulateScreen()
    {
      // There is no data to load at the activity level; population only traces.
      Logger.Trace("[RangerViolationStatusActivity:UfPopulateScreen]");
    }

    /// <summary>
    /// Suspend the screen
    /// </summary>
    public override void UfPauseScreen()
    {
      Logger.Trace("[RangerViolationStatusActivity:UfPauseScreen]");
    }

    /// <summary>
    /// Cleanup the screen
    /// </summary>
    public override void UfCleanupScreen()
    {
      Logger.Trace("[RangerViolationStatusActivity:UfCleanupScreen]");
    }
  }
}
