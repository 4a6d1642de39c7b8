using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using CloudStorage.Common.FileSystem;
using CloudStorage.Dropbox.StorageProvider;

namespace QuameFen.Shared.Core.Models.Dropbox.Thumbnails
{
    /// <summary>
    /// DropboxThumbnailGenerator class: the cloud stages, which list the files stored under each
    /// id and add them as thumbnail URLs in the request's scheme (dropthumb://).
    /// </summary>
    public partial class DropboxThumbnailGenerator
    {
        #region protected

        /// <summary>
        /// HandleJobPhotos.
        /// </summary>
        /// <param name="oDropboxThumbnailRequest"></param>
        /// <returns></returns>
        protected Task<SMTrigger> HandleJobPhotos(DropboxThumbnailRequest oDropboxThumbnailRequest)
        {
            return HandleCloudPhotos("HandleJobPhotos", oDropboxThumbnailRequest, async oLoader =>
            {
                await AddCloudPhotos(oDropboxThumbnailRequest, oLoader, oDropboxThumbnailRequest.JobIds, oLoader.ListJobFiles);
            });
        }

        /// <summary>
        /// HandleViolationPhotos: violation ids, then the temporary ids of offline violations.
        /// </summary>
        /// <param name="oDropboxThumbnailRequest"></param>
        /// <returns></returns>
        protected Task<SMTrigger> HandleViolationPhotos(DropboxThumbnailRequest oDropboxThumbnailRequest)
        {
            return HandleCloudPhotos("HandleViolationPhotos", oDropboxThumbnailRequest, async oLoader =>
            {
                await AddCloudPhotos(oDropboxThumbnailRequest, oLoader, oDropboxThumbnailRequest.ViolationIds, oLoader.ListViolationFiles);
                await AddCloudPhotos(oDropboxThumbnailRequest, oLoader, oDropboxThumbnailRequest.TemporaryIds, oLoader.ListTemporaryFiles);
            });
        }

        /// <summary>
        /// HandleCloudPhotos: one cloud stage, run with a loader on the request's initializer. A
        /// failing listing ends in Failure.
        /// </summary>
        protected async Task<SMTrigger> HandleCloudPhotos(string sStage, DropboxThumbnailRequest oDropboxThumbnailRequest, Func<DropNetLoader, Task> fAddPhotos)
        {
            SMTrigger eReturn = SMTrigger.Failure;
            try
            {
                Logger.Trace("[DropboxThumbnailGenerator:" + sStage + "] Now=" + DateTime.Now.ToString("O"));

                if (oDropboxThumbnailRequest != null)
                {
                    await fAddPhotos(new DropNetLoader(oDropboxThumbnailRequest.DropNetInitializer));
                }

                eReturn = SMTrigger.Success;
                Logger.Trace("[DropboxThumbnailGenerator:" + sStage + "] eResult=" + eReturn);
            }
            catch (Exception E)
            {
                Logger.Trace("[DropboxThumbnailGenerator:" + sStage + "] EXCEPTION E=" + E);
            }
            return (eReturn);
        }

        /// <summary>
        /// AddCloudPhotos: lists the cloud files of each id and adds their thumbnail URLs. Null or
        /// empty ids are skipped, as an empty id would list every file of the company.
        /// </summary>
        protected async Task AddCloudPhotos(DropboxThumbnailRequest oDropboxThumbnailRequest, DropNetLoader oLoader, List<string> oIds, Func<string, Task<List<CloudFileName>>> fListFiles)
        {
            if (oIds != null)
            {
                foreach (var sId in oIds)
                {
                    /* Any cancellations? */
                    if (sId != null && sId.Length > 0 && !oDropboxThumbnailRequest.CancellationToken.IsCancellationRequested)
                    {
                        Logger.Trace("[DropboxThumbnailGenerator:AddCloudPhotos] sId=" + sId);
                        foreach (var oFileName in await fListFiles(sId))
                        {
                            this.Add(new ThumbnailUrl(oLoader.ToThumbnailUrl(oFileName)));
                        }
                    }
                }
            }
        }
        #endregion
    }
}
