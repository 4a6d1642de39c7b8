/*
 * Hosts the picture grid screen. On initialization it sets the action bar title and inflates the
 * grid layout, and the populate, pause and cleanup hooks only log. Activity results that come back
 * to this screen are forwarded to the AndroidCamera integration resolved from the TinyIoC
 * container, which reports whether it consumed the request. The activity attribute declares
 * orientation and screen-size changes as handled, so rotating the device does not recreate the
 * activity.
 */
namespace QuameFen.Shared.Droid.UI.Common.Pictures {
    using BririDex.Shared.Core.Diagnostics;
    using BririDex.Shared.Droid.UI;
    using QuameFen.Shared.Droid.Integration.Camera;
    using Android.App;
    using Android.Content;
    using Android.OS;
    using System.Threading.Tasks;
    using TinyIoC;

    /// <summary>
    /// RangerPictureGridActivity
    /// </summary>
    [Android.App.Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerPictureGridActivity : BaseFragmentActivity {
        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RangerPictureGridActivity() {
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// UfInitializeScreen
        /// </summary>
        /// <param name="oBundle">Bundle</param>
        public override void UfInitializeScreen(Bundle oBundle) {
            Logger.Trace("[RangerPictureGridActivity:UfInitializeScreen]");
            // The title is read from string resources, so it follows the device locale.
            ActionBar.Title = Resources.GetString(
                                              global::Shared.Droid.Resource.String.vehicle_picturegrid_activity_title);
            SetContentView(global::Shared.Droid.Resource.Layout.ranger_pp_violationdetail_picturegrid_activity);
        }
        /// <summary>
        /// UfPopulateScreen
        /// </summary>
        public override async Task UfPopulateScreen() {
            Logger.Trace("[RangerPictureGridActivity:UfPopulateScreen]");
        }
        /// <summary>
        /// UfPauseScreen
        /// </summary>
        public override void UfPauseScreen() {
            Logger.Trace("[RangerPictureGridActivity:UfPauseScreen]");
        }
        /// <summary>
        /// UfCleanupScreen
        /// </summary>
        public override void UfCleanupScreen() {
            Logger.Trace("[RangerPictureGridActivity:UfCleanupScreen]");
        }
        /// <summary>
        /// OnActivityResult
        /// </summary>
        /// <param name="iRequestCode">int</param>
        /// <param name="oResultCode">Result</param>
        /// <param name="data">Intent</param>
        protected override void OnActivityResult(int iRequestCode, Result oResultCode, Intent data) {
            bool bHandled = false;
            Logger.Trace("[RangerPictureGridActivity:OnActivityResult] iRequestCode=" + iRequestCode);
            // Logs the raw result together with the numeric values of Result.Ok (-1) and
            // Result.Canceled (0), so a trace line can be read without looking up the enum.
            Logger.Trace("[RangerPictureGridActivity:OnActivityResult] oResultCode=" + oResultCode + "  (OK=" + ((int)Result.Ok) +
                ", Canceled=" + ((int)Result.Canceled) + ")");
            // The base implementation runs first, before the camera integration sees the result.
            base.OnActivityResult(iRequestCode, oResultCode, data);

            // Resolved again on every result. If the container yields null, the result goes
            // unhandled and bHandled stays false.
            AndroidCamera oCameraIntegration =
                TinyIoCContainer.Current.Resolve<AndroidCamera>();
            if (oCameraIntegration != null) {
                // bHandled is only logged. The result is not passed anywhere else, whether or not
                // the camera consumed it.
                bHandled = oCameraIntegration.OnActivityResult(iRequestCode, oResultCode, data);
            }
            Logger.Trace("[RangerPictureGridActivity:OnActivityResult] bHandled=" + bHandled);
        }
        #endregion Methods
    }
}
