/*
 * Hosts the full-screen picture pager. It sets the action bar title, reads the starting image
 * index from the launching Intent and inflates the pager layout, while the other lifecycle hooks
 * only log. Callers put the index under INTENT_EXTRA_IMAGE_INDEX, and RangerPicturePagerFragment
 * reads the same extra from its host activity to choose the first page.
 */
namespace QuameFen.Shared.Droid.UI.Common.Pictures {
    using BririDex.Shared.Core.Diagnostics;
    using BririDex.Shared.Droid.UI;
    using Android.App;
    using Android.Content;
    using Android.OS;
    using System.Threading.Tasks;

    /// <summary>
    /// RangerPicturePagerActivity
    /// </summary>
    [Android.App.Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RangerPicturePagerActivity : BaseFragmentActivity {
        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        public RangerPicturePagerActivity() {
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// INTENT_EXTRA_IMAGE_INDEX
        /// </summary>
        public const string INTENT_EXTRA_IMAGE_INDEX = "IEImageIndex";
        #endregion Properties

        #region Methods
        /// <summary>
        /// UfInitializeScreen
        /// </summary>
        /// <param name="oBundle">Bundle</param>
        public override void UfInitializeScreen(Bundle oBundle) {
            Logger.Trace("[RangerPicturePagerActivity:UfInitializeScreen]");
            ActionBar.Title =
               Resources.GetString(global::Shared.Droid.Resource.String.vehicle_picturepager_activity_title);
            // Defaults to 0, the first image, when the launching Intent carries no index. Here the
            // value is only logged.
            int iIndex = Intent.GetIntExtra(INTENT_EXTRA_IMAGE_INDEX, 0);
            Logger.Trace("[RangerPicturePagerActivity:UfInitializeScreen] iIndex=" + iIndex);
            // The index is not handed to the layout; the fragment reads it from the Intent itself.
            SetContentView(global::Shared.Droid.Resource.Layout.ranger_pp_violationdetail_picturepager_activity);
        }
        /// <summary>
        /// UfPopulateScreen
        /// </summary>
        public override async Task UfPopulateScreen() {
            Logger.Trace("[RangerPicturePagerActivity:UfPopulateScreen]");
        }
        /// <summary>
        /// UfPauseScreen
        /// </summary>
        public override void UfPauseScreen() {
            Logger.Trace("[RangerPicturePagerActivity:UfPauseScreen]");
        }
        /// <summary>
        /// UfCleanupScreen
        /// </summary>
        public override void UfCleanupScreen() {
            Logger.Trace("[RangerPicturePagerActivity:UfCleanupScreen]");
        }
        #endregion Methods
    }
}
