/*
 * Violation pager fragment that adds nothing to the shared picture pager fragment and inherits all
 * of its behavior.
 */
using Android.OS;
using Android.Views;

using BririDex.Shared.Droid.UI;

using QuameFen.Shared.Droid.UI.Common.Pictures;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.Pictures
{
  public class RangerViolationPicturePagerFragment : RangerPicturePagerFragment
  {
    public RangerViolationPicturePagerFragment() : base()
    {
    }
  }
}
