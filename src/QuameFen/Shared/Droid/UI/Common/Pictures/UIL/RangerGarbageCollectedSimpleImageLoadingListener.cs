/*
 * Serves as the base listener for image loads. It counts completed loads across all instances in
 * one static counter and forces a garbage collection on every fifteenth completion. Each step is
 * logged to the console. Subclasses that override OnLoadingComplete must call this method, or
 * their loads are left out of the count.
 */
namespace QuameFen.Shared.Droid.UI.Common.Pictures.UIL {
    using Com.Nostra13.Universalimageloader.Core.Listener;
    using Android.Views;
    using Android.Graphics;
    using System;

    /// <summary>
    /// RangerGarbageCollectedSimpleImageLoadingListener : SimpleImageLoadingListener
    /// </summary>
    public abstract class RangerGarbageCollectedSimpleImageLoadingListener
    : SimpleImageLoadingListener {

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        protected RangerGarbageCollectedSimpleImageLoadingListener() {
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// GABAGE_COLLECTION_THRESHOLD
        /// </summary>
        protected const int GABAGE_COLLECTION_THRESHOLD = 15;
        #endregion Properties

        #region Fields
        /// <summary>
        /// static.  Used to count how many images have been loaded.
        /// </summary>
        protected static int c_iImagesLoadedCounter = 0;
        #endregion Fields

        #region Methods
        /// <summary>
        /// OnLoadingComplete
        /// </summary>
        /// <param name="imageUri">string</param>
        /// <param name="view">View</param>
        /// <param name="loadedImage">Bitmap</param>
        public override void OnLoadingComplete(string imageUri, View view, Bitmap loadedImage) {
            // The counter is static, so loads from every listener instance and every screen add to
            // one shared count.
            ++c_iImagesLoadedCounter;
            // With a threshold of 15, completions 15, 30, 45 and so on call GC.Collect. Completion
            // 16 only logs a count of 16.
            if (c_iImagesLoadedCounter % GABAGE_COLLECTION_THRESHOLD == 0) {
                Console.WriteLine("[RangerGarbageCollectedSimpleImageLoadingListener:OnLoadingComplete] GARBAGE COLLECTION");
                GC.Collect();
            } else {
                Console.WriteLine("[RangerGarbageCollectedSimpleImageLoadingListener:OnLoadingComplete] Nothing to do.  c_iImagesLoadedCounter=" +
                    c_iImagesLoadedCounter);
            }
        }
        #endregion Methods
    }
}
