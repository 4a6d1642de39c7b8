/*
 * Collects thumbnail locations for a request in the background and reports them through the
 * request's completion callback. The class is itself a list of ThumbnailUrl entries. Load queues a
 * thread-pool work item that builds a Stateless state machine and fires Start. From Login onward,
 * each configured state's entry action runs one handler and fires the trigger that handler
 * returns. The handlers run in a fixed chain from Login through the job and violation stages,
 * adding found files to this list. Successful then hands the list to the callback, or Failed
 * reports false with no list, and Complete logs the entries and moves the machine back to Ready,
 * where it stops.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Stateless;
using BririDex.Shared.Core;
using BririDex.Shared.Core.Diagnostics;


using QuameFen.Shared.Core.Models;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.Models.Dropbox.Thumbnails;
using System.Diagnostics;
using BririDex.Shared.Core.FileSystem;
using CloudStorage.Common.FileSystem;


namespace QuameFen.Shared.Core.Models.Dropbox.Thumbnails
{
    /// <summary>
    /// DropboxThumbnailGenerator class
    /// </summary>
    public partial class DropboxThumbnailGenerator : List<ThumbnailUrl>
    {
        #region public

        /// <summary>
        /// ToUrls
        /// </summary>
        /// <returns></returns>
		public List<string> ToUrls()
		{
            // Builds a new list of strings in the same order as the entries, using each
            // ThumbnailUrl's ToString; an empty generator gives an empty list.
            List<string> oURLs = new List<string>();
            Logger.Trace("[DropboxThumbnailGenerator:ToUrls]");

            foreach (ThumbnailUrl oDropboxUrl in this)
            {
                oURLs.Add(oDropboxUrl.ToString());
            }
            return oURLs;
		}

        /// <summary>
        /// Load.
        /// </summary>
        /// <param name="oDropboxThumbnailRequest"></param>
        /// <returns></returns>
        public bool Load(DropboxThumbnailRequest oDropboxThumbnailRequest)
        {
            bool bReturn = false;
            Logger.Trace("[DropboxThumbnailGenerator:Load]");
            // The search runs on a thread-pool thread, so when Load returns the list may still be
            // empty or partly filled; callers should wait for the request's CompletionCallback
            // instead of reading this list straight away.
            ThreadPool.QueueUserWorkItem(async state =>
            {
                Logger.Trace("[DropboxThumbnailGenerator:Load] Creating");
                // A fresh machine is built on every call and starts in Ready, with the request
                // captured by every entry action.
                var oStateMachine = CreateStateMachine(oDropboxThumbnailRequest);
                Logger.Trace("[DropboxThumbnailGenerator:Load] Starting Now=" + DateTime.Now.ToString("O"));
                // Start moves Ready to Login; from there each entry action fires the next trigger
                // itself, so this one call drives the whole chain.
                oStateMachine.Fire(SMTrigger.Start);
            });
            // The result only says that the work item was queued, not that any thumbnails were
            // found.
            bReturn = true;
            return bReturn;
		}
        #endregion


        #region protected

        /// <summary>
        /// SMState
        /// </summary>
        protected enum SMState { Ready, Login, JobsPhotos, LocalJobPhotos, ViolatonPhotos, LocalViolatonPhotos, TemporaryPhotos, Successful, Failed, Complete } // Order is important.

        /// <summary>
        /// SMTrigger
        /// </summary>
        /// <remarks>Triggers for the state transitions</remarks>
        protected enum SMTrigger { Start, Success, Failure }

        /// <summary>
        /// CreateStateMachine
        /// </summary>
        /// <param name="oDropboxThumbnailRequest"></param>
        /// <returns></returns>
        /// <remarks>Creates a State Machine in Stateless library</remarks>
        protected StateMachine<SMState, SMTrigger> CreateStateMachine(DropboxThumbnailRequest oDropboxThumbnailRequest)
        {
            Logger.Trace("[DropboxThumbnailGenerator:CreateStateMachine] Now=" + DateTime.Now.ToString("O"));
            // Transitions: Ready goes to Login on Start; each stage goes to the next on Success
            // and to Failed on Failure; Successful and Failed both go to Complete on either
            // trigger, and Complete goes back to Ready. Example: an exception while listing files
            // in LocalJobPhotos gives Failure, so the chain runs Failed (callback with false),
            // then Complete, then Ready.
            var oStateMachine = new StateMachine<SMState, SMTrigger>(SMState.Ready);

            // Ready Configuration
            oStateMachine.Configure(SMState.Ready)
                .Permit(SMTrigger.Start, SMState.Login);

            // Login Configuration
            oStateMachine.Configure(SMState.Login)
                .OnEntry(async t => oStateMachine.Fire(await HandleLogin(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.JobsPhotos)
                .Permit(SMTrigger.Failure, SMState.Failed)
                ;

            // JobsPhotos Configuration
            oStateMachine.Configure(SMState.JobsPhotos)
                .OnEntry(async t => oStateMachine.Fire(await HandleJobPhotos(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.LocalJobPhotos)
                .Permit(SMTrigger.Failure, SMState.Failed)
                ;

            // LocalJobPhotos Configuration
            oStateMachine.Configure(SMState.LocalJobPhotos)
                .OnEntry(async t => oStateMachine.Fire(await HandleLocalJobPhotos(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.ViolatonPhotos)
                .Permit(SMTrigger.Failure, SMState.Failed)
                ;

            // ViolatonPhotos Configuration
            oStateMachine.Configure(SMState.ViolatonPhotos)
                .OnEntry(async t => oStateMachine.Fire(await HandleViolationPhotos(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.LocalViolatonPhotos)
                .Permit(SMTrigger.Failure, SMState.Failed)
                ;

            // LocalViolatonPhotos Configuration
            oStateMachine.Configure(SMState.LocalViolatonPhotos)
                .OnEntry(async t => oStateMachine.Fire(await HandleLocalViolationPhotos(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.Successful)
                .Permit(SMTrigger.Failure, SMState.Failed)
                ;

            // Successful Configuration
            oStateMachine.Configure(SMState.Successful)
                .OnEntry(async t => oStateMachine.Fire(await HandleSuccessful(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.Complete)
                .Permit(SMTrigger.Failure, SMState.Complete)
                ;

            // Failed is entered from any stage that returns Failure; its handler reports false to
            // the callback, and both triggers lead on to Complete.
            oStateMachine.Configure(SMState.Failed)
                .OnEntry(async t => oStateMachine.Fire(await HandleFailed(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.Complete)
                .Permit(SMTrigger.Failure, SMState.Complete)
                ;

            // Complete Configuration
            oStateMachine.Configure(SMState.Complete)
                .OnEntry(async t => oStateMachine.Fire(await HandleComplete(oDropboxThumbnailRequest)))
                .Permit(SMTrigger.Success, SMState.Ready)
                .Permit(SMTrigger.Failure, SMState.Ready)
                ;

            // The machine is returned unstarted; nothing runs until Start is fired on it.
            return oStateMachine;
        }

        /// <summary>
        /// HandleLogin.
        /// </summary>
        /// <param name="oDropboxThumbnailRequest"></param>
        /// <returns></returns>
        protected async Task<SMTrigger> HandleLogin(DropboxThumbnailRequest oDropboxThumbnailRequest)
        {
			SMTrigger eReturn;
			try
			{
                eReturn = SMTrigger.Failure;
				Logger.Trace("[DropboxThumbnailGenerator:HandleLogin] Now=" + DateTime.Now.ToString("O"));

                // No sign-in work is done here: the trigger is set to Success after tracing, so
                // Login moves straight on to JobsPhotos.
                eReturn = SMTrigger.Success;
				Logger.Trace("[DropboxThumbnailGenerator:HandleInitialize] eResult=" + eReturn);
			}
			catch (Exception)
			{
				// Exceptions are passed on here rather than turned into Failure, unlike in the
				// local photo handlers.
				throw;
			}
            return(eReturn);
		}

        /// <summary>
        /// HandleLocalJobPhotos.
        /// </summary>
        /// <param name="oDropboxThumbnailRequest"></param>
        /// <returns></returns>
        protected async Task<SMTrigger> HandleLocalJobPhotos(DropboxThumbnailRequest oDropboxThumbnailRequest)
        {
            SMTrigger eReturn;
            try
            {
                eReturn = SMTrigger.Failure;
                Logger.Trace("[DropboxThumbnailGenerator:HandleLocalJobPhotos] Now=" + DateTime.Now.ToString("O"));

                var oFileSystemManager = new FileSystemManager();
                // The upload folder comes from the ILocalFileSystem registered in the TinyIoC
                // container; if resolving it throws, the catch below turns that into Failure.
                var oLocalFileSystem = TinyIoC.TinyIoCContainer.Current.Resolve<QuameFen.Shared.Core.FileSystem.ILocalFileSystem>();
                String UploadFolderName = oLocalFileSystem.UploadFolderName;

                // A null request or a null JobIds list adds nothing and still returns Success.
                if (oDropboxThumbnailRequest != null && oDropboxThumbnailRequest.JobIds != null)
                {
                    // Each non-empty id is checked against the cancellation token before it is
                    // searched; once cancellation is requested, the remaining ids are skipped but
                    // the handler still returns Success, so the run goes on with what was
                    // collected so far.
                    foreach (var sJobId in oDropboxThumbnailRequest.JobIds)
                    {
                        // Null or empty ids are skipped; an empty id would give the pattern "*_J*"
                        // and match every job photo in the folder.
                        if(sJobId != null && sJobId.Length > 0)
                        {
                            /* Any cancellations? */
                            if (!oDropboxThumbnailRequest.CancellationToken.IsCancellationRequested)
                            {
                                Logger.Trace("[DropboxThumbnailGenerator:HandleLocalJobPhotos] sJobID=" + sJobId);
                                // For job id "42" the pattern is "*_J42*". It matches names such
                                // as "IMG_J42.jpg"; a name containing "_J420" is skipped below.
                                String sPhotoPattern = "*_J" + sJobId + "*";
                                // Lists the files in the upload folder whose names match the
                                // wildcard; a null result is treated the same as no files.
                                List<System.IO.FileInfo> oFileList = oFileSystemManager.GetFolderFileList(UploadFolderName, sPhotoPattern);
                                if (oFileList != null)
                                {
                                    foreach (var oFile in oFileList)
                                    {
                                        // Only files whose parsed job id equals the requested id
                                        // exactly are added, each as a file-type entry holding the
                                        // full path.
                                        if (new CloudFileName(oFile.Name).JobId == sJobId)
                                            this.Add(new ThumbnailUrl(ThumbnailUrlType.File, oFile.FullName));
                                    }
                                }
                            }
                        }
                    }
                }

                // Success is reached even when no file matched; an empty result is not a failure.
                eReturn = SMTrigger.Success;
                Logger.Trace("[DropboxThumbnailGenerator:HandleLocalViolationPhotos] eResult=" + eReturn);
            }
            catch (Exception oException)
            {
                // Any exception raised above is logged by its message only and becomes Failure,
                // which routes the machine to Failed instead of propagating.
                Logger.Trace("[DropboxThumbnailGenerator:HandleLocalJobPhotos] Exception=" + oException.Message);
                eReturn = SMTrigger.Failure;
            }
            return (eReturn);
        }

        /// <summary>
        /// HandleLocalViolationPhotos.
        /// </summary>
        /// <param name="oDropboxThumbnailRequest"></param>
        /// <returns></returns>
        protected async Task<SMTrigger> HandleLocalViolationPhotos(DropboxThumbnailRequest oDropboxThumbnailRequest)
        {
            SMTrigger eReturn;
            try
            {
                eReturn = SMTrigger.Failure;
                Logger.Trace("[DropboxThumbnailGenerator:HandleLocalViolationPhotos] Now=" + DateTime.Now.ToString("O"));

                var oFileSystemManager = new FileSystemManager();
                var oLocalFileSystem = TinyIoC.TinyIoCContainer.Current.Resolve<QuameFen.Shared.Core.FileSystem.ILocalFileSystem>();
                String UploadFolderName = oLocalFileSystem.UploadFolderName;

                // Violation ids are searched first, then temporary ids, both in the same upload
                // folder and both adding to this list.
                if(oDropboxThumbnailRequest != null && oDropboxThumbnailRequest.ViolationIds != null)
                {
                    foreach (var sViolationId in oDropboxThumbnailRequest.ViolationIds)
                    {
                        if(sViolationId != null && sViolationId.Length > 0)
                        {
                            /* Any cancellations? */
                            if (!oDropboxThumbnailRequest.CancellationToken.IsCancellationRequested)
                            {
                                Logger.Trace("[DropboxThumbnailGenerator:HandleLocalViolationPhotos] sViolationID=" + sViolationId);
                                // For violation id "7" the pattern is "*_V7*". Names containing
                                // "_V70" are skipped below.
                                String sPhotoPattern = "*_V" + sViolationId + "*";
                                List<System.IO.FileInfo> oFileList = oFileSystemManager.GetFolderFileList(UploadFolderName, sPhotoPattern);
                                if (oFileList != null)
                                {
                                    foreach (var oFile in oFileList)
                                    {
                                        // A file is kept only when the violation id parsed from
                                        // its name equals the requested one.
                                        if (new CloudFileName(oFile.Name).ViolationId == sViolationId)
                                            this.Add(new ThumbnailUrl(ThumbnailUrlType.File, oFile.FullName));
                                    }
                                }
                            }
                        }
                    }
                }

                // A null TemporaryIds list is skipped, and the violation entries already added
                // stay in the list either way.
                if (oDropboxThumbnailRequest != null && oDropboxThumbnailRequest.TemporaryIds != null)
                {
                    foreach (var sTemporaryId in oDropboxThumbnailRequest.TemporaryIds)
                    {
                        if (sTemporaryId!= null && sTemporaryId.Length > 0)
                        {
                            /* Any cancellations? */
                            if (!oDropboxThumbnailRequest.CancellationToken.IsCancellationRequested)
                            {
                                Logger.Trace("[DropboxThumbnailGenerator:HandleLocalViolationPhotos] sTemporaryID=" + sTemporaryId);
                                // For temporary id "3" the pattern is "*_T3*"; this also matches a
                                // name containing "_T35", which the exact comparison below drops.
                                String sPhotoPattern = "*_T" + sTemporaryId + "*";
                                List<System.IO.FileInfo> oFileList = oFileSystemManager.GetFolderFileList(UploadFolderName, sPhotoPattern);
                                if (oFileList != null)
                                {
                                    foreach (var oFile in oFileList)
                                    {
                                        // Same exact-match rule as above, using the temporary id
                                        // parsed from the file name.
                                        if (new CloudFileName(oFile.Name).TemporaryId == sTemporaryId)
                                            this.Add(new ThumbnailUrl(ThumbnailUrlType.File, oFile.FullName));
                                    }
                                }
                            }
                        }
                    }
                }

                // One Success covers both loops, including a run cut short by cancellation.
                eReturn = SMTrigger.Success;
                Logger.Trace("[DropboxThumbnailGenerator:HandleLocalViolationPhotos] eResult=" + eReturn);
            }
            catch (Exception oException)
            {
                // An exception in either loop ends the whole stage with Failure, so files already
                // found are not reported.
                Logger.Trace("[DropboxThumbnailGenerator:HandleLocalViolationPhotos] Exception=" + oException.Message);
                eReturn = SMTrigger.Failure;
            }
            return (eReturn);
        }

        /// <summary>
        /// HandleSuccessful
        /// </summary>
        /// <param name="oDropboxThumbnailRequest"></param>
        /// <returns></returns>
        protected async Task<SMTrigger> HandleSuccessful(DropboxThumbnailRequest oDropboxThumbnailRequest)
        {
            SMTrigger eReturn;
            try
            {
                eReturn = SMTrigger.Failure;
                Logger.Trace("[DropboxThumbnailGenerator:HandleSuccessful] Now=" + DateTime.Now.ToString("O"));


                /* Do we have a callback defined? */
                if (oDropboxThumbnailRequest != null && oDropboxThumbnailRequest.CompletionCallback != null)
                {
                    // The callback receives true and this generator itself, so it sees the same
                    // list the handlers filled rather than a separate copy.
                    oDropboxThumbnailRequest.CompletionCallback(true, this);
                }

                // Successful moves to Complete whichever trigger comes back, so this value only
                // matters for the trace.
                eReturn = SMTrigger.Success;
                Logger.Trace("[DropboxThumbnailGenerator:HandleSuccessful] eResult=" + eReturn);
            }
            catch (Exception)
            {
				// An exception thrown by the callback is rethrown here, not turned into Failure.
				throw;
            }
            return (eReturn);
        }

        /// <summary>
        /// HandleFailed
        /// </summary>
        /// <param name="oDropboxThumbnailRequest"></param>
        /// <returns></returns>
        protected async Task<SMTrigger> HandleFailed(DropboxThumbnailRequest oDropboxThumbnailRequest)
        {
            SMTrigger eReturn;
            try
            {
                eReturn = SMTrigger.Failure;
                Logger.Trace("[DropboxThumbnailGenerator:HandleFailed] Now=" + DateTime.Now.ToString("O"));

                /* Do we have a callback defined? */
                if (oDropboxThumbnailRequest != null && oDropboxThumbnailRequest.CompletionCallback != null)
                {
                    // Failure is reported with a null list, so the callback gets no partial
                    // results even if some files were added before the error.
                    oDropboxThumbnailRequest.CompletionCallback(false, null);
                }

                // Success here only means the report was made; Failed moves on to Complete on
                // either trigger.
                eReturn = SMTrigger.Success;
                Logger.Trace("[DropboxThumbnailGenerator:HandleFailed] eResult=" + eReturn);
            }
            catch (Exception)
            {
                throw;
            }
            return (eReturn);
        }

        /// <summary>
        /// HandleComplete.
        /// </summary>
        /// <returns></returns>
        protected async Task<SMTrigger> HandleComplete(DropboxThumbnailRequest oDropboxThumbnailRequest)
        {
            SMTrigger eReturn;
            try
            {
                eReturn = SMTrigger.Failure;
                Logger.Trace("[DropboxThumbnailGenerator:HandleComplete] Now=" + DateTime.Now.ToString("O"));

                /* Just to have a look... */
                foreach (var oURL in this)
                {
                    // Each entry is logged in its string form and the list is left unchanged.
                    Logger.Trace("[DropboxThumbnailGenerator:HandleComplete] URL=" + oURL);
                }

                // Success takes Complete back to Ready, which has no entry action, so the chain
                // stops there.
                eReturn = SMTrigger.Success;
				Logger.Trace("[DropboxThumbnailGenerator:HandleComplete] eResult=" + eReturn);
			}
			catch (Exception)
			{
				throw;
			}
            return(eReturn);
		}
        #endregion
    }
}
