/*
 * Hosts the violation picture grid screen. The activity reuses the shared picture grid base and
 * only supplies its own layout when the screen initializes, leaving grid behavior to the base
 * class.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;

using QuameFen.Shared.Core.Models;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.UI.Common.Pictures;

using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.Pictures
{
  /// <summary>
  /// Declaring orientation and screen size changes here keeps the activity alive on rotation
  /// instead of recreating it, so the grid is not rebuilt.
  /// </summary>
  [Activity(Label = "Pictures", WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
  public class RangerViolationPictureGridActivity : RangerPictureGridActivity
  {
    public RangerViolationPictureGridActivity() : base()
    {
    }

    /// <summary>
    /// Initialize the form
    /// </summary>
    /// <param name="oBundle">Extras bundle</param>
    public override void UfInitializeScreen(Bundle oBundle)
    {
      Logger.Trace("[RangerViolationPictureGridActivity:UfInitializeScreen]");
      this.SetContentView(Resource.Layout.ranger_pp_violationdetail_picturegrid_activity);
    }
  }
}
