/*
 * Shows a swipeable gallery of image URLs. UfPrepareForm takes the URL array from a model resolved
 * from the TinyIoC container, builds one set of display options shared by all pages, inflates the
 * pager layout and attaches a PicturePagerImageAdapter opened at the index carried by the host
 * Intent. For each page the adapter inflates a layout and starts an asynchronous load through
 * ImageLoader. It passes a PicturePagerImageLoadingListener that shows the page's spinner while
 * loading, hides it when the load finishes, and toasts a message if the load fails. The adapter
 * and the listener both read the fragment's fields, so those fields must be set before the pager
 * gets its adapter.
 */
namespace QuameFen.Shared.Droid.UI.Common.Pictures {
    using BririDex.Shared.Core.Diagnostics;
    using BririDex.Shared.Droid.UI;
    using QuameFen.Shared.Core.Models.Dropbox;
    using QuameFen.Shared.Droid.UI.Common.Pictures.UIL;
    using Android.OS;
    using Android.Support.V4.View;
    using Android.Views;
    using Android.Widget;
    using Com.Nostra13.Universalimageloader.Core;
    using Com.Nostra13.Universalimageloader.Core.Assist;
    using Com.Nostra13.Universalimageloader.Core.Display;
    using Com.Nostra13.Universalimageloader.Core.Listener;
    using System.Threading.Tasks;
    using TinyIoC;
    using Uri = Android.Net.Uri;

    /// <summary>
    /// RangerPicturePagerFragment
    /// </summary>
    public class RangerPicturePagerFragment : BaseFragment {
        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        public RangerPicturePagerFragment() {
        }
        #endregion Constructors

        #region Fields
        /// <summary>
        /// string[]
        /// </summary>
        protected string[] m_sImageUrls;
        /// <summary>
        /// DisplayImageOptions
        /// </summary>
        protected DisplayImageOptions m_oUILDisplayOptions;
        #endregion Fields

        #region Methods
        /// <summary>
        /// UfPrepareForm
        /// </summary>
        /// <param name="oInflater">LayoutInflater</param>
        /// <param name="oContainer">ViewGroup</param>
        /// <param name="oBundle">Bundle</param>
        /// <returns>View</returns>
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle) {
            Logger.Trace("[RangerPicturePagerFragment:UfPrepareForm]");

            // If the model cannot be resolved, m_sImageUrls stays null and the adapter's Count
            // reports 0, so the pager shows no pages.
            DropboxBackgroundModel oModel =
                TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
            if (oModel != null) {
                m_sImageUrls = oModel.Images;
            }
            // Shared by every page. Empty URIs and failed loads show placeholder drawables, and
            // the ImageView is reset before each load. Images are cached on disk and scaled
            // exactly to the view. They are decoded as RGB_565, which uses 2 bytes per pixel
            // instead of 4 for ARGB_8888. EXIF orientation is respected, and each image fades in
            // over 300 ms.
            m_oUILDisplayOptions =
                new DisplayImageOptions.Builder()
                .ShowImageForEmptyUri(
                    global::Shared.Droid.Resource.Drawable.ic_picture_empty)
                .ShowImageOnFail(
                    global::Shared.Droid.Resource.Drawable.ic_picture_error)
                .ResetViewBeforeLoading(true).CacheOnDisk(true)
                .ImageScaleType(ImageScaleType.Exactly)
                .BitmapConfig(Android.Graphics.Bitmap.Config.Rgb565)
                .ConsiderExifParams(true)
                .Displayer(new FadeInBitmapDisplayer(300)).Build();

            // Passing attachToRoot false leaves it to the fragment framework to add the returned
            // view to the container.
            View oView =
                oInflater.Inflate(
                    global::Shared.Droid.Resource.Layout.ranger_shared_picturepager_fragment,
                    oContainer, false);

            ViewPager pager =
                oView.FindViewById<ViewPager>(global::Shared.Droid.Resource.Id.pager);
            // The adapter must be created after m_sImageUrls and m_oUILDisplayOptions are set,
            // because it reads them whenever the pager asks for a count or a page.
            pager.Adapter = new PicturePagerImageAdapter(this);
            // Opens on the requested page, or on page 0 when the extra is absent. For example, an
            // index of 3 opens the fourth image.
            pager.CurrentItem = Activity.Intent.GetIntExtra(RangerPicturePagerActivity.INTENT_EXTRA_IMAGE_INDEX, 0);

            Logger.Trace("[RangerPicturePagerFragment:UfPrepareForm] Done");
            return oView;
        }
        /// <summary>
        /// UfInitializeForm
        /// </summary>
        /// <param name="view">View</param>
        /// <param name="savedInstanceState">Bundle</param>
        public override void UfInitializeForm(View view, Bundle savedInstanceState) {
            Logger.Trace("[RangerPicturePagerFragment:UfInitializeForm]");
        }
        /// <summary>
        /// UfPopulateForm
        /// </summary>
        public override async Task UfPopulateForm() {
            Logger.Trace("[RangerPicturePagerFragment:UfPopulateForm]");
        }
        #endregion Methods

        #region PicturePagerImageAdapter
        /// <summary>
        /// PicturePagerImageAdapter : PagerAdapter
        /// </summary>
        private class PicturePagerImageAdapter : PagerAdapter {
            /// <summary>
            /// Keeps the fragment to reach its URLs and display options. The inflater is built from
            /// the fragment's activity, so the adapter must be created while the fragment is
            /// attached.
            /// </summary>
            internal PicturePagerImageAdapter(RangerPicturePagerFragment outerInstance) {
                this.outerInstance = outerInstance;
                inflater = LayoutInflater.From(outerInstance.Activity);
            }

            public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj) {
                // The object handed out by InstantiateItem is the page's root view, so it can be
                // removed from the container directly.
                container.RemoveView((View)obj);
            }

            public override int Count {
                get {
                    // A null URL array yields zero pages instead of an exception.
                    return outerInstance.m_sImageUrls != null ? outerInstance.m_sImageUrls.Length : 0;
                }
            }

            /// <summary>
            /// Here view is the pager's container, not the page; position indexes straight into
            /// m_sImageUrls.
            /// </summary>
            public override Java.Lang.Object InstantiateItem(ViewGroup view, int position) {
                View imageLayout =
                    inflater.Inflate(
                        global::Shared.Droid.Resource.Layout.ranger_shared_picturepager_fragment_pager_image,
                        view, false);
                var imageView = imageLayout.FindViewById<ImageView>(global::Shared.Droid.Resource.Id.image);
                var spinner = imageLayout.FindViewById<ProgressBar>(global::Shared.Droid.Resource.Id.loading);
                // The load runs asynchronously. The listener gets this page's own spinner, so only
                // that page's indicator is toggled when this URL finishes.
                ImageLoader.Instance.DisplayImage(outerInstance.m_sImageUrls[position],
                    imageView, outerInstance.m_oUILDisplayOptions,
                    new PicturePagerImageLoadingListener(this, view, spinner, outerInstance));
                // The page is inserted at index 0 of the container. The layout itself is returned
                // as the key object that IsViewFromObject compares.
                view.AddView(imageLayout, 0);
                return imageLayout;
            }

            public override bool IsViewFromObject(View view, Java.Lang.Object obj1) {
                // The key object is the page view itself, so comparing the two is enough to match
                // a view to its page.
                return view.Equals(obj1);
            }

            /// <summary>
            /// Ignores any saved pager state handed back, so nothing is restored here.
            /// </summary>
            public override void RestoreState(IParcelable state, Java.Lang.ClassLoader loader) {
            }

            private readonly RangerPicturePagerFragment outerInstance;

            internal LayoutInflater inflater;
        }
        #endregion PicturePagerImageAdapter

        #region ImageLoadingListener
        /// <summary>
        /// PicturePagerImageLoadingListener : RangerGarbageCollectedSimpleImageLoadingListener
        /// </summary>
        private class PicturePagerImageLoadingListener : RangerGarbageCollectedSimpleImageLoadingListener {
            private readonly RangerPicturePagerFragment.PicturePagerImageAdapter m_oOuterInstance;
            private readonly RangerPicturePagerFragment m_oOuterFragmentInstance;
            /// <summary>
            /// The pager container passed in by the adapter; the spinner below belongs to the
            /// single page being loaded.
            /// </summary>
            private ViewGroup m_oView;
            private ProgressBar m_oProgressSpinner;

            public PicturePagerImageLoadingListener(RangerPicturePagerFragment.PicturePagerImageAdapter outerInstance,
                ViewGroup view, ProgressBar spinner, RangerPicturePagerFragment outerFragmentInstance) {
                m_oOuterInstance = outerInstance;
                m_oView = view;
                m_oProgressSpinner = spinner;
                m_oOuterFragmentInstance = outerFragmentInstance;
            }
            /// <summary>
            /// OnLoadingStarted
            /// </summary>
            /// <param name="imageUri">string</param>
            /// <param name="view">View</param>
            public override void OnLoadingStarted(string imageUri, View view) {
                // Shows this page's spinner as soon as ImageLoader begins the request.
                m_oProgressSpinner.Visibility = ViewStates.Visible;
            }
            /// <summary>
            /// OnLoadingFailed
            /// </summary>
            /// <param name="imageUri">string</param>
            /// <param name="view">View</param>
            /// <param name="failReason">FailReason</param>
            public override void OnLoadingFailed(string imageUri, View view, FailReason failReason) {
                string sMessage = null;
                // Maps the five FailReason types to short messages for the toast below.
                if (failReason.Type == FailReason.FailType.IoError) {
                    sMessage = "Input/Output error";
                } else if (failReason.Type == FailReason.FailType.DecodingError) {
                    sMessage = "Image can't be decoded";
                } else if (failReason.Type == FailReason.FailType.NetworkDenied) {
                    sMessage = "Downloads are denied";
                } else if (failReason.Type == FailReason.FailType.OutOfMemory) {
                    sMessage = "Out Of Memory error";
                } else if (failReason.Type == FailReason.FailType.Unknown) {
                    sMessage = "Unknown error";
                }
                // The toast uses the fragment's current activity as its context.
                Toast.MakeText(m_oOuterFragmentInstance.Activity, sMessage, ToastLength.Short).Show();

                // Hides the spinner after the toast. The failed page then shows the error drawable
                // from the display options without a loading indicator.
                m_oProgressSpinner.Visibility = ViewStates.Gone;
            }
            /// <summary>
            /// OnLoadingComplete
            /// </summary>
            /// <param name="imageUri">string</param>
            /// <param name="view">View</param>
            /// <param name="loadedImage">Bitmap</param>
            public override void OnLoadingComplete(string imageUri, View view, Android.Graphics.Bitmap loadedImage) {
                // The base call advances the shared loaded-image counter that triggers periodic
                // garbage collection, so it must be kept.
                base.OnLoadingComplete(imageUri, view, loadedImage);
                m_oProgressSpinner.Visibility = ViewStates.Gone;
            }
        }
        #endregion ImageLoadingListener
    }
}
