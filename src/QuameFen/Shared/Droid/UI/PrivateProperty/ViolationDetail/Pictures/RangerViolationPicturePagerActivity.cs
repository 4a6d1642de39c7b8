/*
 * Hosts the full-size violation picture pager, which is opened with the chosen picture's index
 * passed as an intent extra; paging behavior comes from the shared pager base class.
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
  [Activity(Label = "Pictures", WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
  public class RangerViolationPicturePagerActivity : RangerPicturePagerActivity
  {
    /// <summary>
    /// Callers use this intent extra key to pass the starting picture index into this activity.
    /// </summary>
    public const string INTENT_EXTRA_IMAGE_INDEX = "IEImageIndex";

    public RangerViolationPicturePagerActivity() : base()
    {
    }

    /// <summary>
    /// Initialize the form
    /// </summary>
    /// <param name="oBundle">Extras bundle</param>
    public override void UfInitializeScreen(Bundle oBundle)
    {
      Logger.Trace("[PicturePagerActivity:UfInitializeScreen]");

      // A missing extra yields 0, the first picture.
      int iIndex = this.Intent.GetIntExtra(INTENT_EXTRA_IMAGE_INDEX, 0);
      Logger.Trace("[PicturePagerActivity:UfInitializeScreen] iIndex=" + iIndex);

      // Only the violation-specific pager layout is set here; no other screen setup happens in
      // this override.
      this.SetContentView(Resource.Layout.ranger_pp_violationdetail_picturepager_activity);
    }
  }
}
