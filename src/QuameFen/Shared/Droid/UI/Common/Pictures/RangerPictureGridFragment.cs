/*
 * Shows a grid of picture thumbnails whose URLs come from the DropboxBackgroundModel, and opens a
 * pager activity at the tapped position. UfPrepareForm sets up the image loader and display
 * options, and UfInitializeForm wires the grid, the spinner and content view groups and the
 * messenger subscriptions. UfPopulateForm either starts a background URL fetch, when m_sImageUrls
 * is null, or re-reads the model's list and refreshes the grid. File created or uploaded messages
 * clear m_sImageUrls and call UfPopulateForm again, so each cloud change triggers a full reload.
 * m_sImageUrls is shared by the fragment, the background fetch and the adapter's Count and
 * GetView.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content;

using Com.Nostra13.Universalimageloader.Core;
using Com.Nostra13.Universalimageloader.Core.Listener;
using Com.Nostra13.Universalimageloader.Utils;
using Com.Nostra13.Universalimageloader.Core.Display;
using Com.Nostra13.Universalimageloader.Core.Assist;
using Com.Nostra13.Universalimageloader.Cache.Disc.Naming;
using Com.Nostra13.Universalimageloader.Core.Download;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Messenger;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;

using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Droid.Integration.Camera;

using QuameFen.Shared.Droid.UI.Common.Pictures.UIL;
using QuameFen.Shared.Core.Models.Dropbox;

using TinyIoC;
using TinyMessenger;


namespace QuameFen.Shared.Droid.UI.Common.Pictures
{
    /// <summary>
    /// Subclasses can change what a tap opens through LaunchPagerActivity, what follows a file
    /// change through FileUpdatedPostProcessing, and which file name type the camera uses through
    /// GetCloudFileNameType.
    /// </summary>
    public class RangerPictureGridFragment : BaseFragment
    {
        /// <summary>
        /// Declared as AbsListView but assigned the GridView found in UfInitializeForm, so it is
        /// null until that method has run.
        /// </summary>
        protected AbsListView m_oListView;

        /// <summary>
        /// Null means no list is loaded. The adapter reports zero cells then, and UfPopulateForm
        /// takes the load path instead of the refresh path.
        /// </summary>
        protected string[] m_sImageUrls;

        protected PictureGridImageAdapter m_oPictureGridImageAdapter;

        /// <summary>
        /// Built once in UfPrepareForm and passed to every DisplayImage call in GetView, so all
        /// cells share the same placeholders and caching.
        /// </summary>
        protected DisplayImageOptions m_oUilOptions;

        /// <summary>
        /// Holds two groups, the grid content and the loading indicator. Which one is visible is
        /// switched with ShowGroup.
        /// </summary>
        protected ViewCoordinator<CoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<CoordinatedViewType>();

        /// <summary>
        /// Filled by SubscribeToMessengerEvents and set back to null by
        /// UnsubscribeFromMessengerEvents, so null means nothing is subscribed.
        /// </summary>
        protected List<TinyMessageSubscriptionToken> TinyMessageSubscriptionTokens { get; set; }

        public RangerPictureGridFragment()
        {
            
        }




        /// <summary>
        /// initImageLoader runs here, before any cell is built, because GetView uses
        /// ImageLoader.Instance and m_oUilOptions. The inflated layout is returned without
        /// attaching it to oContainer.
        /// </summary>
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerPictureGridFragment:UfPrepareForm]");
            
            // Prepare Image Loader
            initImageLoader(this.Activity);

            // Load Default Loading options
            m_oUilOptions = new DisplayImageOptions.Builder()
                .ShowImageOnLoading(global::Shared.Droid.Resource.Drawable.ic_picture_stub)  // Show When Downloading
                .ShowImageForEmptyUri(global::Shared.Droid.Resource.Drawable.ic_picture_empty)  // Show when URL is empty
                .ShowImageOnFail(global::Shared.Droid.Resource.Drawable.ic_picture_error)  // Show when cannot open
                .CacheInMemory(true)
                .CacheOnDisk(true)
                .ConsiderExifParams(true)
                .BitmapConfig(Bitmap.Config.Rgb565)  // If out of memory, one possible choice
                .Build();

            // Build the grid
            View oView = oInflater.Inflate(global::Shared.Droid.Resource.Layout.ranger_shared_picturegrid_fragment, oContainer, false);

            Logger.Trace("[RangerPictureGridFragment:UfPrepareForm] Done");

            return oView;
        }




        /// <summary>
        /// Must run after UfPrepareForm, because it looks up ids inside the inflated View and the
        /// adapter builds its inflater from the attached Activity.
        /// </summary>
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerPictureGridFragment:UfInitializeForm]");

            Logger.Trace("[RangerPictureGridFragment:UfInitializeForm] Initialize Grid");
            m_oListView = View.FindViewById<GridView>(global::Shared.Droid.Resource.Id.vehicle_picture_grid_content);
            m_oPictureGridImageAdapter = new PictureGridImageAdapter(this);
            m_oListView.Adapter = m_oPictureGridImageAdapter;

            // Make sure we don't get rapid tap events.
            m_oListView.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>((object sender, AdapterView.ItemClickEventArgs e) =>
                {
                    // Taps that EventLimiter reports as too soon after the previous one are
                    // dropped, so a double tap opens only one pager.
                    if (!EventLimiter.IsEventTooSoon(m_oListView))
                    {
                        LaunchPagerActivity(e.Position);
                    }
                });


            Logger.Trace("[RangerPictureGridFragment:UfInitializeForm] Initialize Activity Indicator");
            // The builder is used only to set the indicator's labels, so the result is not kept.
            new RangerActivityIndicatorBuilder(View)
                .SetTopLabel("Loading Picture List")
                .SetBottomLabel("Please Wait...");


            Logger.Trace("[RangerPictureGridFragment:UfInitializeForm] Initialize View Coordinator");
            // The cast throws InvalidCastException if the host activity is not a
            // BaseFragmentActivity.
            m_oViewCoordinator.PlatformNavigation = new AndroidNavigation() { Activity = (BaseFragmentActivity)this.Activity };
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>
            (
                CoordinatedViewType.Content,
                new AndroidView() { View = View.FindViewById(global::Shared.Droid.Resource.Id.vehicle_picture_grid_content) },
                true
            ));
            m_oViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>
            (
                CoordinatedViewType.Activity,
                new AndroidView() { View = View.FindViewById(global::Shared.Droid.Resource.Id.ranger_shared_activityindicator_main) },
                true
            ));
            // The spinner is shown first. The content group replaces it only after
            // LoadUrlsComplete runs on the UI thread.
            m_oViewCoordinator.ShowGroup(CoordinatedViewType.Activity);



            // Subscribing last means a message cannot reach the handlers before the adapter and
            // view coordinator exist.
            SubscribeToMessengerEvents();

            Logger.Trace("[RangerPictureGridFragment:UfInitializeForm] Complete");
        }


        /// <summary>
        /// Despite its signature, nothing in this method is awaited. The load path returns at once
        /// after queuing background work, and the refresh path completes synchronously.
        /// </summary>
        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerPictureGridFragment:UfPopulateForm]");
            try
            {

                // If our data is empty, refetch from server.
                if (m_sImageUrls == null)
                {
                    Logger.Trace("[RangerPictureGridFragment:UfPopulateForm] Load");
                    PerformLoadUrls();
                }
                else
                {
                    Logger.Trace("[RangerPictureGridFragment:UfPopulateForm] Refresh");
                    // The refresh path reads the model's Images as they are now, without waiting
                    // on WaitForThumbnailUrls, so it shows whatever list the model holds.
                    DropboxBackgroundModel oBackgroundModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
                    m_sImageUrls = oBackgroundModel.Images;

                    // This finds the same grid as m_oListView, and its adapter is
                    // m_oPictureGridImageAdapter. NotifyDataSetChanged makes the grid read Count
                    // again against the new array.
                    var gridView = View.FindViewById<GridView>(global::Shared.Droid.Resource.Id.vehicle_picture_grid_content);
                    ((PictureGridImageAdapter)gridView.Adapter).NotifyDataSetChanged();
                }
            }
            catch (Exception e) { Logger.Trace("[RangerPictureGridFragment:UfPopulateForm] EXCEPTION E=" + e); }
        }



        /// <summary>
        /// Unsubscribing here stops cloud storage messages from calling into a fragment whose
        /// Activity is gone.
        /// </summary>
        public override void OnDestroy()
        {
            Logger.Trace("[RangerPictureGridFragment:OnDestroy]");

            // Unhook our events
            UnsubscribeFromMessengerEvents();

            base.OnDestroy();
        }

        /// <summary>
        /// The tapped grid position goes to RangerPicturePagerActivity under the extra key
        /// "IEImageIndex", for example 3 when the fourth cell is tapped.
        /// </summary>
        public virtual void LaunchPagerActivity( int iIndex )
        {
          Logger.Trace( "[RangerPictureGridFragment:LaunchPagerActivity] iIndex=" + iIndex );

          Intent oIntent = new Intent( this.Activity, typeof( RangerPicturePagerActivity ) );
          oIntent.PutExtra( "IEImageIndex", iIndex );
          StartActivity( oIntent );
        }




        //  =====================================================================
        //  PROCESSES
        //  =====================================================================

        protected void PerformLoadUrls()
        {
            // The spinner is shown on the calling thread before the work is queued, so it is
            // visible during the whole fetch.
            Logger.Trace("[RangerPictureGridFragment:PerformLoadUrls]");

            // Show the spinner.
            m_oViewCoordinator.ShowGroup(CoordinatedViewType.Activity);

            // Perform the download on a separate thread
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
            {
                // The Task returned here is dropped. The outcome reaches the screen only through
                // LoadUrlsComplete, and the bool goes only to the log.
                LoadUrlsExecute();
            });
        }

        /// <summary>
        /// Runs on a thread pool thread. It awaits the model's thumbnail URL wait and then stores
        /// the model's Images, or null if the wait reports false.
        /// </summary>
        protected async Task<bool> LoadUrlsExecute()
        {
            bool bSuccess = false;
            Logger.Trace("[RangerPictureGridFragment:LoadUrlsExecute]");

            DropboxBackgroundModel oBackgroundModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();

            try
            {
                // Start the process.  How many pictures do we have.
                if (await oBackgroundModel.WaitForThumbnailUrls())
                {
                    // This stores the model's array itself, not a copy, so the adapter reads
                    // whatever that array holds.
                    m_sImageUrls = oBackgroundModel.Images;
                    Logger.Trace("[RangerPictureGridFragment:LoadUrlsExecute] Images Loaded");
                    bSuccess = true;

                }
                else
                {
                    // Resetting to null makes Count return zero, so the grid shows no cells, and
                    // the next UfPopulateForm retries the load.
                    m_sImageUrls = null;
                }
                // This runs on both success and failure, so the content group replaces the spinner
                // either way. An exception thrown by WaitForThumbnailUrls skips it here, and the
                // catch below calls it instead.
                LoadUrlsComplete();
            }
            catch (Exception exc)
            {
                Logger.Trace("[RangerPictureGridFragment:LoadUrlsExecute] ERROR=" + exc.Message);
                LoadUrlsComplete();
            }
            Logger.Trace("[RangerPictureGridFragment:LoadUrlsExecute] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Called from a background thread, so all view work is posted to the UI thread. If the
        /// fragment is detached, Activity is null and the refresh is skipped.
        /// </summary>
        protected void LoadUrlsComplete()
        {
            Logger.Trace("[RangerPictureGridFragment:LoadUrlsComplete]");
            try
            {
                if (Activity != null)
                {
                    Activity.RunOnUiThread(() =>
                    {
                      try
                      {
                        // Calling this before showing the content group makes the grid lay out
                        // from the new Count as it appears.
                        m_oPictureGridImageAdapter.NotifyDataSetChanged();
                        m_oViewCoordinator.ShowGroup(CoordinatedViewType.Content);
                      }
                      catch( Exception e2 ) { Logger.Trace("[RangerPictureGridFragment:LoadUrlsComplete] EXCEPTION E2=" + e2); }
                    });
                }
                else
                {
                  Logger.Trace("[RangerPictureGridFragment:LoadUrlsComplete] Activity is NULL.  User probably navigated away.");
                }
            }
            catch( Exception e )
            {
                Logger.Trace("[RangerPictureGridFragment:LoadUrlsComplete] EXCEPTION E=" + e);
            }
        }




        //  =====================================================================
        //  Notification Events
        //  =====================================================================

        protected bool SubscribeToMessengerEvents()
        {
            // The result is set to true on every path that returns normally, so callers learn
            // nothing more from it.
            bool bSuccess = false;

            Logger.Trace("[RangerPictureGridFragment:SubscribleToMessengerEvents] Unsubscribe first");
            // Clearing earlier tokens first keeps repeated calls from stacking duplicate handlers,
            // which would each reload the grid.
            UnsubscribeFromMessengerEvents();


            Logger.Trace("[RangerPictureGridFragment:SubscribleToMessengerEvents] Subscribe second");
            TinyMessageSubscriptionTokens = new List<TinyMessageSubscriptionToken>();

            // The two subscriptions take the same message type and run the same handler. They
            // differ only in the filter on CloudStorageEvent, FileUploaded here and FileCreated
            // below.
            TinyMessageSubscriptionTokens.Add(BaseMessage.Subscribe<CloudStorageEventMessage>(d =>
                {
                    Logger.Trace("[RangerPictureGridFragment:SubscribleToMessengerEvents] CloudStorageEvent.FileUploaded Received!");
                    // The handler is moved to the thread pool so the messenger callback returns at
                    // once, while the post processing and delay run off the publishing thread.
                    System.Threading.ThreadPool.QueueUserWorkItem(async o =>
                    {
                        await HandleMessengerFileUpdated(d);
                    });

                },
                f => f.CloudStorageEvent == CloudStorageEvent.FileUploaded));

            TinyMessageSubscriptionTokens.Add(BaseMessage.Subscribe<CloudStorageEventMessage>(d =>
                {
                    Logger.Trace("[RangerPictureGridFragment:SubscribleToMessengerEvents] CloudStorageEvent.FileCreated Received!");
                    System.Threading.ThreadPool.QueueUserWorkItem(async o =>
                    {
                        await HandleMessengerFileUpdated(d);
                    });

                },
                f => f.CloudStorageEvent == CloudStorageEvent.FileCreated));

            bSuccess = true;

            return bSuccess;
        }

        protected bool UnsubscribeFromMessengerEvents()
        {
            Logger.Trace("[RangerPictureGridFragment:UnsubscribeFromMessengerEvents]");

            // A null list means there is nothing to release, so calling this twice, or before any
            // subscription, does nothing.
            if (TinyMessageSubscriptionTokens != null)
            {
                foreach (var oToken in TinyMessageSubscriptionTokens)
                {
                    if (oToken != null)
                    {
                        Logger.Trace("[RangerPictureGridFragment:UnsubscribeFromMessengerEvents] oToken=" + oToken);
                        BaseMessage.Unsubscribe(oToken);
                    }
                }
                // Setting the list to null rather than clearing it lets SubscribeToMessengerEvents
                // and this method detect the unsubscribed state.
                TinyMessageSubscriptionTokens = null;
            }
            return true;
        }


        /// <summary>
        /// Order matters here. Subclass post processing runs first, then a one second pause, and
        /// then the reload on the UI thread, which goes through the load path because m_sImageUrls
        /// is set to null.
        /// </summary>
        public async Task HandleMessengerFileUpdated(CloudStorageEventMessage oMessage)
        {
            Logger.Trace("[RangerPictureGridFragment:HandleMessengerFileUpdated] oMessage=" + StringUtilities.ForceString(oMessage));

            // Do the kind of stuff that you may want to do on a background thread.  If you want that.
            await FileUpdatedPostProcessing();
            Logger.Trace("[RangerPictureGridFragment:HandleMessengerFileUpdated] Post processing complete");

            // Waits one second after post processing before the reload is posted to the UI thread.
            await Task.Delay(TimeSpan.FromSeconds(1));
            Logger.Trace("[RangerPictureGridFragment:HandleMessengerFileUpdated] Delay finished");

            // You'll block your user interface if you don't get back on the main thread to do this.
            try
            {
                if (Activity != null)
                {
                    Activity.RunOnUiThread(async () =>
                    {
                        Logger.Trace("[RangerPictureGridFragment:HandleMessengerFileUpdated] Reload from scratch");
                        // Clearing the list first forces UfPopulateForm to show the spinner and
                        // fetch again, instead of only re-reading the model's Images.
                        m_sImageUrls = null;
                        try
                        {
                            await this.UfPopulateForm();
                        }
                        catch (Exception e2) { Logger.Trace("[RangerPictureGridFragment:HandleMessengerFileUpdated] EXCEPTION E2=" + e2); }
                    });
                }
                else
                {
                  Logger.Trace("[RangerPictureGridFragment:HandleMessengerFileUpdated] Activity is NULL.  User probably navigated away.");
                }
            }
            catch( Exception e )
            {
                Logger.Trace("[RangerPictureGridFragment:HandleMessengerFileUpdated] EXCEPTION E=" + e);
            }
        }

        /// <summary>
        /// File updated post processing.  If you need to do more stuff after a file update, do it here.
        /// </summary>
        /// <returns>The updated post processing.</returns>
        public virtual async Task FileUpdatedPostProcessing()
        {
            Logger.Trace("[RangerPictureGridFragment:FileUpdatedPostProcessing] Nothing to do");
        }

        /// <summary>
        /// Only refreshes the grid from the current m_sImageUrls on the UI thread. It does not
        /// fetch or clear the URL list, and the subscriptions above route both events to
        /// HandleMessengerFileUpdated instead.
        /// </summary>
        public void HandleMessengerFileUploaded(CloudStorageEventMessage oMessage)
        {
            Logger.Trace("[RangerPictureGridFragment:HandleMessengerFileUploaded] oMessage=" + StringUtilities.ForceString(oMessage));

            try
            {
                if (Activity != null)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        try
                        {
                            Logger.Trace("[RangerPictureGridFragment:HandleMessengerFileUploaded] Notify");
                            m_oPictureGridImageAdapter.NotifyDataSetChanged();
                        }
                        catch( Exception e2 ) { Logger.Trace("[RangerPictureGridFragment:HandleMessengerFileUploaded] EXCEPTION E2=" + e2); }
                    });
                }
                else
                {
                  Logger.Trace("[RangerPictureGridFragment:HandleMessengerFileUploaded] Activity is NULL.  User probably navigated away.");
                }
            }
            catch( Exception e )
            {
                Logger.Trace("[RangerPictureGridFragment:HandleMessengerFileUploaded] EXCEPTION E=" + e);
            }
        }



        //  =====================================================================
        //  Action Bar Events and Launchings
        //  =====================================================================

        protected override bool HasActionBarMenu()
        {
            return true;
        }

        protected override int GetActionBarMenu()
        {
            return global::Shared.Droid.Resource.Menu.ranger_menu_camera;
        }

        /// <summary>
        /// Returns true only for the camera item. It does so even when no AndroidCamera is resolved
        /// and nothing is launched, so the tap is still treated as handled.
        /// </summary>
        protected override bool HandleActionBarMenu(IMenuItem oItem)
        {
            bool bResult = false;

            Logger.Trace("[RangerPictureGridFragment:HandleActionBarMenu]");
            if (oItem.ItemId == global::Shared.Droid.Resource.Id.menu_item_camera)
            {
                Logger.Trace("[RangerPictureGridFragment:HandleActionBarMenu] Launch the camera");

                AndroidCamera oAndroidCamera = TinyIoCContainer.Current.Resolve<AndroidCamera>();
                if (oAndroidCamera != null)
                {
                    Logger.Trace("[RangerPictureGridFragment:HandleActionBarMenu] Launch");
                    // The file name type is passed with the launch so the captured photo is named
                    // for this screen. Subclasses change it by overriding GetCloudFileNameType.
                    oAndroidCamera.Launch(this.Activity, GetCloudFileNameType());
                }
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// The default type is Image_VehiclePhoto, and overrides can choose a different one.
        /// </summary>
        public virtual CloudStorage.Common.FileSystem.CloudFileName.CloudFileNameTypeEnum GetCloudFileNameType()
        {
            var eType = CloudStorage.Common.FileSystem.CloudFileName.CloudFileNameTypeEnum.Image_VehiclePhoto;
            Logger.Trace("[RangerPictureGridFragment:GetCloudFileNameType] eType=" + eType);
            return eType;
        }


        //  =====================================================================
        //  Helper Classes / Methods
        //  =====================================================================

        public static void initImageLoader(Context context)
        {
            Console.WriteLine("[RangerPictureGridFragment:initImageLoader]");

            ImageLoaderConfiguration oConfig = new ImageLoaderConfiguration.Builder(context)
                .ThreadPriority(3)
                .DenyCacheImageMultipleSizesInMemory()
                .DiskCacheFileNameGenerator(new Md5FileNameGenerator())
                .DiskCacheSize(50 * 1024 * 1024)  // 50 MB
                .TasksProcessingOrder(QueueProcessingType.Lifo)
                .WriteDebugLogs()
                .ImageDownloader(new RangerThumbnailImageDownloader(context))
                .Build();

            ImageLoader.Instance.Init(oConfig);
            L.EnableLogging();

            Console.WriteLine("[RangerPictureGridFragment:initImageLoader] WARNING - CLEARING IMAGE CACHE");
            ImageLoader.Instance.ClearMemoryCache();
            ImageLoader.Instance.ClearDiskCache();
            Console.WriteLine("[RangerPictureGridFragment:initImageLoader] Cache cleared");

            Console.WriteLine("[RangerPictureGridFragment:initImageLoader] Complete!");
        }

        /// <summary>
        /// Makes the image loader pause while the grid scrolls or flings and resume when it stops.
        /// It requires m_oListView to be set.
        /// </summary>
        private void ApplyScrollListener()
        {
            Console.WriteLine("[RangerPictureGridFragment:applyScrollListener]");

            bool bPauseOnScroll = true;
            bool bPauseOnFling = true;
            m_oListView.SetOnScrollListener(new PauseOnScrollListener(ImageLoader.Instance, bPauseOnScroll, bPauseOnFling));

            Console.WriteLine("[RangerPictureGridFragment:applyScrollListener] Complete");
        }


        /// <summary>
        /// Extends Java.Lang.Object because View.Tag only holds Java objects. This lets a recycled
        /// cell keep its child view lookups.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public ImageView imageView;
            public ProgressBar progressBar;
        }

        /// <summary>
        /// Data source for the GridView used by the PicturesFragment.
        /// </summary>
        protected class PictureGridImageAdapter : Android.Widget.BaseAdapter
        {
            /// <summary>
            /// Gives the adapter access to the fragment's m_sImageUrls, m_oUilOptions and Activity,
            /// which are read at the moment each call runs.
            /// </summary>
            private readonly RangerPictureGridFragment outerInstance;

            internal LayoutInflater inflater;

            internal PictureGridImageAdapter(RangerPictureGridFragment outerInstance)
            {
                Console.WriteLine("[RangerPictureGridFragment:PictureGridImageAdapter:ImageAdapter]");

                this.outerInstance = outerInstance;
                // Needs the fragment to be attached, since the inflater comes from
                // outerInstance.Activity.
                inflater = LayoutInflater.From(outerInstance.Activity);

                Console.WriteLine("[RangerPictureGridFragment:PictureGridImageAdapter:ImageAdapter] Complete");
            }

            public override int Count
            {
                get
                {
                    int iResult = 0;
                    // Guards against a missing list. For example, before the fetch completes
                    // m_sImageUrls is null and the grid shows zero cells, and a 12-URL array gives
                    // 12.
                    if( outerInstance != null && outerInstance.m_sImageUrls != null )
                    {
                      iResult = outerInstance.m_sImageUrls.Length;
                    }
                    Console.WriteLine( "[RangerPictureGridFragment:PictureGridImageAdapter:Count] iResult=" + iResult );
                    return iResult;
                }
            }


            public override Java.Lang.Object GetItem(int position)
            {
                // No item object is exposed. Cells are built only from the position and
                // m_sImageUrls.
                return null;
            }

            public override long GetItemId(int position)
            {
                // The position doubles as the row id.
                return position;
            }

            /// <summary>
            /// Reuses convertView when the grid offers one, so only the first screenful of cells is
            /// inflated. Every call then starts a load for the URL at this position.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                Console.WriteLine("[RangerPictureGridFragment:PictureGridImageAdapter:GetView] position=" + position);

                ViewHolder holder;
                View view = convertView;
                if (view == null)
                {
                    view = inflater.Inflate(global::Shared.Droid.Resource.Layout.ranger_shared_picturegrid_fragment_grid_image, parent, false);
                    holder = new ViewHolder();
                    holder.imageView = view.FindViewById<ImageView>(global::Shared.Droid.Resource.Id.image);
                    holder.progressBar = (ProgressBar)view.FindViewById(global::Shared.Droid.Resource.Id.progress);
                    view.Tag = holder;
                }
                else
                {
                    // A recycled view already carries its ViewHolder in Tag from the inflate
                    // branch above.
                    holder = (ViewHolder)view.Tag;
                }


                // New listeners are created for each bind and hold this cell's holder, so their
                // progress bar updates go to the cell being bound.
                ImageLoader.Instance.DisplayImage(outerInstance.m_sImageUrls[position], holder.imageView, outerInstance.m_oUilOptions,
                    new PictureGridImageLoadingListener(holder, outerInstance.Activity, this),
                    new PictureGridImageLoadingProgressListener(holder));

                return view;
            }
        }

        /// <summary>
        /// Fill in the loaded image data to the view, and show a progress bar for the image load.
        /// </summary>
        private class PictureGridImageLoadingListener : RangerGarbageCollectedSimpleImageLoadingListener
        {
            /// <summary>
            /// The cell whose progress bar this listener shows and hides.
            /// </summary>
            protected ViewHolder m_oViewHolder;
            private FragmentActivity m_oFragmentActivity;
            private PictureGridImageAdapter m_oAdapter;

            public PictureGridImageLoadingListener(ViewHolder holder, FragmentActivity oActivity, PictureGridImageAdapter oAdapter)
            {
                m_oViewHolder = holder;
                m_oFragmentActivity = oActivity;
                m_oAdapter = oAdapter;
            }

            /// <summary>
            /// Each load restarts the bar at 0 and makes it visible, including when a recycled cell
            /// is bound to a new URL.
            /// </summary>
            public override void OnLoadingStarted(string imageUri, View view)
            {
                m_oViewHolder.progressBar.Progress = 0;
                m_oViewHolder.progressBar.Visibility = ViewStates.Visible;
            }

            public override void OnLoadingFailed(string imageUri, View view, FailReason failReason)
            {
                // On failure the bar is hidden, and the error drawable from m_oUilOptions shows in
                // its place.
                m_oViewHolder.progressBar.Visibility = ViewStates.Gone;
            }

            public override void OnLoadingComplete(string imageUri, View view, Bitmap loadedImage)
            {
                // The base class handles the bitmap first, and then the bar is hidden.
                base.OnLoadingComplete(imageUri, view, loadedImage);
                m_oViewHolder.progressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Updates the progress bar while an image downloads.
        /// </summary>
        private class PictureGridImageLoadingProgressListener : Java.Lang.Object, IImageLoadingProgressListener
        {
            protected ViewHolder m_oViewHolder;

            public PictureGridImageLoadingProgressListener(ViewHolder holder)
            {
                m_oViewHolder = holder;
            }

            /// <summary>
            /// The float multiply keeps fractions until rounding. For example, current 512 and
            /// total 2048 give 100 * 512 / 2048 = 25.0, so the bar shows 25.
            /// </summary>
            public void OnProgressUpdate(string imageUri, View view, int current, int total)
            {
                m_oViewHolder.progressBar.Progress = (int)System.Math.Round(100.0f * current / total);
            }
        }


    }
}
