using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;

using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.UI.Common.Pictures;

using CloudStorage.Common.FileSystem;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.Pictures
{
  /// <summary>
  /// Violation flavour of the shared picture grid: it sets the pager to open, the cloud file name
  /// type and the work done after each file update.
  /// </summary>
  public class RangerViolationPictureGridFragment : RangerPictureGridFragment
  {
    public RangerViolationPictureGridFragment() : base()
    {
    }

    public override void LaunchPagerActivity(int iIndex)
    {
      Logger.Trace("[RangerViolationPictureGridFragment:LaunchPagerActivity] iIndex=" + iIndex);

      // The pager is opened with the tapped index; the pager activity falls back to 0 when the
      // extra is absent.
      Intent oIntent = new Intent(this.Activity, typeof(RangerViolationPicturePagerActivity));
      oIntent.PutExtra(RangerViolationPicturePagerActivity.INTENT_EXTRA_IMAGE_INDEX, iIndex);
      StartActivity(oIntent);
    }

    /// <summary>
    /// Return the cloud file name type used to build cloud file names
    /// </summary>
    /// <returns>Cloud file name type</returns>
    public override CloudFileName.CloudFileNameTypeEnum GetCloudFileNameType()
    {
      // Cloud file names are built with the violation type, so pictures stored here are tied to
      // the violation rather than to another record kind.
      CloudFileName.CloudFileNameTypeEnum eType = CloudFileName.CloudFileNameTypeEnum.VIOLATION;

      Logger.Trace("[RangerViolationPictureGridFragment:GetCloudFileNameType] eType=" + eType);
      return eType;
    }

    /// <summary>
    /// Perform post processing for each cloud file update.  This is done after the update is performed,
    /// however this method is executed prior to updating finalization which can invoke an external 
    /// completion function.  As such, this is where all processing should occur
    /// </summary>
    /// <returns>A task</returns>
    public async override Task FileUpdatedPostProcessing()
    {
      Logger.Trace("[RangerViolationPictureGridFragment:FileUpdatedPostProcessing] Check for ViolationID");

      // This runs before update finalization, which may call an external completion handler, so
      // offline-violation file recovery has to finish here.
      ViolationModel oViolationModel = new ViolationModel();
      await oViolationModel.RecoverFilesForOfflineViolation();

      Logger.Trace("[RangerViolationPictureGridFragment:FileUpdatedPostProcessing] Complete");
    }
  }
}
