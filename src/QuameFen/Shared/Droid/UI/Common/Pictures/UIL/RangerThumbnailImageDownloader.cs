/*
 * Extends the image loader's base downloader so that URLs recognised as Dropbox thumbnail URLs are
 * fetched from Dropbox, while any other URL goes to the base implementation. For a Dropbox URL it
 * takes the file path from the URL and resolves the shared DropboxBackgroundModel from the TinyIoC
 * container. If the user is logged in, it fetches a 128x128 thumbnail through that model's storage
 * provider and returns it as a memory stream. Fetch failures, missing data and the logged-out case
 * all return an empty stream instead of throwing.
 */
using Android.Content;

using Java.IO;

using BririDex.Shared.Core.Diagnostics;

using CloudStorage.Common.FileSystem;
using CloudStorage.Dropbox.StorageProvider;

namespace QuameFen.Shared.Droid.UI.Common.Pictures.UIL
{
    using System;

    using Com.Nostra13.Universalimageloader.Core.Download;

    using Nito.AsyncEx;

    using QuameFen.Shared.Core.Models.Dropbox;

    public class RangerThumbnailImageDownloader : BaseImageDownloader
    {
        /// <summary>
        /// Overwritten with the model's current provider on every logged-in Dropbox request, so it
        /// only reflects the most recent call.
        /// </summary>
        protected DropboxStorageProvider m_oDropboxProvider;

        public RangerThumbnailImageDownloader(Context oContext)
            : base(oContext)
        {
            Logger.Trace("[RangerThumbnailImageDownloader:ThumbnailImageDownloader]");
        }

        /// <summary>
        /// Overload that handles ranger images.
        /// </summary>
        /// <param name="sURL"></param>
        /// <param name="oExtra"></param>
        /// <returns></returns>
        protected override System.IO.Stream GetStreamFromOtherSource(string sURL, Java.Lang.Object oExtra)
        {
            if (DropboxThumbnailURL.IsDropboxThumbnailURL(sURL) == true)
            {
                Logger.Trace("[RangerThumbnailImageDownloader:GetStreamFromOtherSource] Load Thumbnail");
                Logger.Trace("[RangerThumbnailImageDownloader:GetStreamFromOtherSource] sURL=" + sURL);

                string sFilePath = DropboxThumbnailURL.GetPath(sURL);
                CloudFileName oFileName = new CloudFileName(sFilePath);

                Logger.Trace("[RangerThumbnailImageDownloader:GetStreamFromOtherSource] oFileName=" + oFileName);

                byte[] abyImageData = null;
                DropboxBackgroundModel oDropboxBackgroundModel = TinyIoC.TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
                if (oDropboxBackgroundModel.IsLoggedIn() == true)
                {
                    Logger.Trace("[RangerThumbnailImageDownloader:GetStreamFromOtherSource] Loading...");
                    m_oDropboxProvider = oDropboxBackgroundModel.DropBoxStorageProvider;

                    try
                    {
                        // The override must return a stream synchronously, so AsyncContext.Run
                        // blocks the calling thread until the async thumbnail call completes.
                        abyImageData = AsyncContext.Run(() => m_oDropboxProvider.GetFileThumbnail(oFileName, DropboxThumbnailSize.w128h128));
                    }
                    catch (Exception oException)
                    {
                        // The exception is logged and swallowed, leaving the data null so the
                        // empty-stream fallback below applies.
                        Logger.Trace("[RangerThumbnailImageDownloader:GetStreamFromOtherSource] EXCEPTION E=" + oException);
                    }

                    if (abyImageData == null)
                    {
                        Logger.Trace("[RangerThumbnailImageDownloader:GetStreamFromOtherSource] No thumbnail loaded");
                        // An empty array keeps the MemoryStream constructor from receiving null.
                        abyImageData = new byte[0];
                    }

                    Logger.Trace("[RangerThumbnailImageDownloader:GetStreamFromOtherSource] ...Loaded");
                    Logger.Trace("[RangerThumbnailImageDownloader:GetStreamFromOtherSource] SIZE = " + abyImageData.Length + " bytes");
                    // Integer division truncates, so 500000 bytes logs as 0 MB.
                    Logger.Trace("[RangerThumbnailImageDownloader:GetStreamFromOtherSource] SIZE = " + (abyImageData.Length / 1048576) + " MB");
                }
                else
                {
                    Logger.Trace("[RangerThumbnailImageDownloader:GetStreamFromOtherSource] ERROR.  NOT CONNECTED TO DROPBOX.");
                    abyImageData = new byte[0];
                }

                return new System.IO.MemoryStream(abyImageData);
            }

            // Non-Dropbox URLs fall through to the base downloader unchanged.
            return base.GetStreamFromOtherSource(sURL, oExtra);
        }
    }
}
