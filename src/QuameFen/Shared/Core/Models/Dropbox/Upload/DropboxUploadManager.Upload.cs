/*
 * Runs one upload round over the files ReturnFilesList gives. Each file is uploaded in turn with
 * DropboxFileUpload through the DropboxBackgroundModel resolved from the container. FileUploaded
 * is published after each success, and UploadComplete is published once at the end whatever the
 * outcome.
 */
using System;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Messenger;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.Dropbox.Upload
{
    public partial class DropboxUploadManager
    {
        #region -Interface-

        /// <summary>
        /// Uploads each file waiting in the upload folder, one after the other, through the
        /// DropboxBackgroundModel in the container. Files of offline violations (*_TG*) wait for
        /// their server id. True when every file went up.
        /// </summary>
        protected async Task<bool> UploadAll()
        {
            var bSuccess = true;

            Logger.Trace("[DropboxUploadManager:UploadAll]");

            var oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();
            // A null list uploads nothing, yet the round still ends with UploadComplete and
            // returns true.
            var oFiles = ReturnFilesList();
            if (oFiles != null)
            {
                foreach (var oFile in oFiles)
                {
                    Logger.Trace("[DropboxUploadManager:UploadAll] oFile.FullName=" + oFile.FullName);
                    var oUpload = new DropboxFileUpload(oFile.FullName, oDropboxModel);
                    // Each upload is awaited before the next starts, so only one runs at a time.
                    var bUpload = await oUpload.Upload();
                    Logger.Trace("[DropboxUploadManager:UploadAll] bUpload=" + bUpload);

                    if (bUpload)
                    {
                        new CloudStorageEventMessage() { CloudStorageEvent = CloudStorageEvent.FileUploaded }.PublishAsync();
                    }
                    // A failed file does not stop the loop; it only makes the round false. For
                    // example, with three files where the second fails, the third is still tried
                    // and the method returns false.
                    bSuccess = bSuccess && bUpload;
                }
            }

            Logger.Trace("[DropboxUploadManager:UploadAll] iTemporaryCount=" + CountTemporaryFiles());
            // This is sent even when nothing was uploaded, with a new empty UploadSummary.
            new CloudStorageEventMessage()
            {
                CloudStorageEvent = CloudStorageEvent.UploadComplete,
                Summary = new CloudStorageEventMessage.UploadSummary()
            }.PublishAsync();

            Logger.Trace("[DropboxUploadManager:UploadAll] bSuccess=" + bSuccess);
            return bSuccess;
        }

        #endregion
    }
}
