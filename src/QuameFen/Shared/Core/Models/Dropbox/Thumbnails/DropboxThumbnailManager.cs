/*
 * Loads Dropbox thumbnail URLs in the background and keeps only the result of the newest request.
 * LoadThumbnailUrls, under a lock, cancels the previous request, resolves its completion source to
 * false, builds a request with fresh cancellation and completion sources, remembers its inputs and
 * hands it to a DropboxThumbnailGenerator. When the request's CompletionCallback runs,
 * LoadComplete replaces ThumbnailUrls unless that request was cancelled, then resolves its
 * completion source. WaitForThumbnailUrls awaits the current completion source, so callers load
 * first and wait afterwards.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using CloudStorage.Dropbox.StorageProvider;

using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.Models.Dropbox.Thumbnails {
    public class DropboxThumbnailManager {
        /// <summary>
        /// Taken only by LoadThumbnailUrls, so two concurrent loads cannot interleave the swaps of
        /// the cancellation source, completion source and last request.
        /// </summary>
        protected object ThreadLock { get; set; } = new object();

        public DropboxThumbnailManager() {
            ThumbnailUrls = new List<ThumbnailUrl>();
        }

        /// <summary>
        /// Belongs to the newest request; a superseded one is forced to false so anything awaiting
        /// it is released.
        /// </summary>
        protected TaskCompletionSource<bool> ThumbnailCompletionSource { get; set; }
        protected CancellationTokenSource ThumbnailCancellationSource { get; set; }
        /// <summary>
        /// Holds only the id lists and initializer, not the sources, so RefreshThumbnailUrls can
        /// rerun the load with new ones.
        /// </summary>
        protected DropboxThumbnailRequest LastDropboxThumbnailRequest { get; set; }

        public List<ThumbnailUrl> ThumbnailUrls { get; protected set; }

        /// <summary>
        /// Returns false if no load has started yet; true means only that the rerun was handed off,
        /// not that it finished.
        /// </summary>
        public async Task<bool> RefreshThumbnailUrls() {
            bool bSuccess = false;

            Logger.Trace("[DropboxThumbnailManager:RefreshThumbnailUrls]");

            if (LastDropboxThumbnailRequest != null) {
                bSuccess = await LoadThumbnailUrls(LastDropboxThumbnailRequest.JobIds, LastDropboxThumbnailRequest.ViolationIds, LastDropboxThumbnailRequest.TemporaryIds, LastDropboxThumbnailRequest.DropNetInitializer);
            }

            Logger.Trace($"[DropboxThumbnailManager:RefreshThumbnailUrls] bSuccess={bSuccess}");

            return bSuccess;
        }

        public async Task<bool> LoadThumbnailUrls(List<string> oJobIDs, List<string> oViolationIDs, List<string> oTemporaryIDs, DropNetInitializer oDropNetInitializer) {
            bool bSuccess = false;

            Logger.Trace($"[DropboxThumbnailManager:LoadThumbnailUrls]");

            // With a null initializer nothing is replaced: the running request continues and the
            // method returns false.
            if (oDropNetInitializer != null) {
                Logger.Trace($"[DropboxThumbnailManager:LoadThumbnailUrls] Locking...");
                lock (ThreadLock) {
                    Logger.Trace($"[DropboxThumbnailManager:LoadThumbnailUrls] ...Locked");

                    // Cancelling before the new source is made lets the outgoing request's
                    // LoadComplete see IsCancellationRequested and leave ThumbnailUrls alone.
                    if (ThumbnailCancellationSource != null) {
                        try {
                            ThumbnailCancellationSource.Cancel();
                            ThumbnailCancellationSource.Dispose();
                        } catch (Exception E) {
                            Logger.Trace($"[DropboxBackgroundModel:LoadThumbnailUrls] Cancellation Token EXCEPTION E={E}");
                        }
                    }

                    ThumbnailCancellationSource = new CancellationTokenSource();

                    // TrySetResult returns false if the old source already completed; either way
                    // its later TrySetResult in LoadComplete has no effect.
                    if (ThumbnailCompletionSource != null) {
                        bool bTrySetResult = ThumbnailCompletionSource.TrySetResult(false);
                        Logger.Trace($"[DropboxThumbnailManager:LoadThumbnailUrls] TO FALSE bTrySetResult={bTrySetResult}");
                    }

                    ThumbnailCompletionSource = new TaskCompletionSource<bool>();

                    Logger.Trace($"[DropboxThumbnailManager:LoadThumbnailUrls] Create Request");
                    DropboxThumbnailRequest oDTR = new DropboxThumbnailRequest(ThumbnailCompletionSource, ThumbnailCancellationSource.Token);

                    oDTR.JobIds = oJobIDs;
                    oDTR.ViolationIds = oViolationIDs;
                    oDTR.TemporaryIds = oTemporaryIDs;
                    oDTR.DropNetInitializer = oDropNetInitializer;
                    // The lambda captures this oDTR, so LoadComplete checks this request's own
                    // token and completion source rather than whatever the fields hold by then.
                    oDTR.CompletionCallback = async (bGeneratorSuccess, oThumbnailUrls) => {
                        await LoadComplete(oDTR, bGeneratorSuccess, oThumbnailUrls);
                    };

                    Logger.Trace($"[DropboxThumbnailManager:LoadThumbnailUrls] Now={DateTime.Now.ToString("O")}");
                    Logger.Trace($"[DropboxThumbnailManager:LoadThumbnailUrls] oDTR={oDTR}");

                    // The id lists are assigned by reference, so changes the caller makes to them
                    // afterwards are what a later refresh sends.
                    LastDropboxThumbnailRequest = new DropboxThumbnailRequest();
                    LastDropboxThumbnailRequest.JobIds = oDTR.JobIds;
                    LastDropboxThumbnailRequest.ViolationIds = oDTR.ViolationIds;
                    LastDropboxThumbnailRequest.TemporaryIds = oDTR.TemporaryIds;
                    LastDropboxThumbnailRequest.DropNetInitializer = oDTR.DropNetInitializer;

                    DropboxThumbnailGenerator oThumbnailGenerator = new DropboxThumbnailGenerator();
                    oThumbnailGenerator.Load(oDTR);

                    // True means the request was handed to the generator, not that any URLs were
                    // loaded.
                    bSuccess = true;
                }
            }

            Logger.Trace($"[DropboxThumbnailManager:LoadThumbnailUrls] bSuccess={bSuccess}");

            return bSuccess;
        }

        protected async Task LoadComplete(DropboxThumbnailRequest oDTR, bool bSuccess, List<ThumbnailUrl> oThumbnailUrls) {
            Logger.Trace($"[DropboxThumbnailManager:LoadComplete] bSuccess={bSuccess}");
            Logger.Trace($"[DropboxThumbnailManager:LoadComplete] Now={DateTime.Now.ToString("O")}");

            if (oDTR != null) {
                Logger.Trace($"[DropboxThumbnailManager:LoadComplete] oDTR={oDTR}");
                Logger.Trace($"[DropboxThumbnailManager:LoadComplete] IsCancellationRequested={oDTR.CancellationToken.IsCancellationRequested}");
            }

            if (oThumbnailUrls != null) {
                for (int a = 0; a < oThumbnailUrls.Count; a++) {
                    if (oThumbnailUrls[a] != null) {
                        Logger.Trace($"[DropboxThumbnailManager:LoadComplete] oThumbnailUrls[{a}]={oThumbnailUrls[a]}");
                    }
                }
            } else {
                Logger.Trace($"[DropboxThumbnailManager:LoadComplete] oThumbnailUrls is NULL");
            }

            // Example: load A starts, load B starts before A completes; A's token is cancelled, so
            // A's late results are discarded while B's replace the list.
            if (!oDTR.CancellationToken.IsCancellationRequested) {
                Logger.Trace($"[DropboxThumbnailManager:LoadComplete] Not Cancelled.  Continue.");
                // Cleared even when bSuccess is false or no list came back, so a failed,
                // uncancelled load leaves ThumbnailUrls empty.
                ThumbnailUrls.Clear();

                if (bSuccess && oThumbnailUrls != null) {
                    Logger.Trace($"[DropboxThumbnailManager:LoadComplete] Update List");
                    ThumbnailUrls.AddRange(oThumbnailUrls);
                    Logger.Trace($"[DropboxThumbnailManager:LoadComplete] Global Set");
                    Logger.Trace($"[DropboxThumbnailManager:LoadComplete] ThumbnailUrls.Count={ThumbnailUrls.Count}");
                }
            } else {
                Logger.Trace($"[DropboxThumbnailManager:LoadComplete] Cancelled.  Do nothing.");
            }

            Logger.Trace($"[DropboxThumbnailManager:LoadComplete] Indicate completion");
            // For a superseded request this returns false because LoadThumbnailUrls already set
            // that source to false.
            bool result = oDTR.TaskCompletionSource.TrySetResult(bSuccess);
            Logger.Trace($"[DropboxThumbnailManager:LoadComplete] Done");
        }

        /// <summary>
        /// Awaits the source current at the time of the call; returns false if no load has started,
        /// or if a newer load supersedes the awaited one.
        /// </summary>
        public async Task<bool> WaitForThumbnailUrls() {
            bool bSuccess = false;

            Logger.Trace($"[DropboxThumbnailManager:WaitForThumbnailUrls]");

            if (ThumbnailCompletionSource != null) {
                Logger.Trace($"[DropboxThumbnailManager:WaitForThumbnailUrls] Waiting...");
                try {
                    bSuccess = await ThumbnailCompletionSource.Task;
                } catch (Exception E) {
                    Logger.Trace($"[DropboxThumbnailManager:WaitForThumbnailUrls] EXCEPTION E={E}");
                }
                Logger.Trace($"[DropboxThumbnailManager:WaitForThumbnailUrls] ...Complete");
            }

            Logger.Trace($"[DropboxThumbnailManager:WaitForThumbnailUrls] bSuccess={bSuccess}");

            return bSuccess;
        }

        /// <summary>
        /// Gives one string per stored URL through its ToString, or an empty list when nothing is
        /// stored.
        /// </summary>
        public List<string> ThumbnailUrlsToString() {
            List<string> oStrings = new List<string>();

            Logger.Trace("[DropboxThumbnailManager:ThumbnailUrlsToString]");

            if (ThumbnailUrls != null) {
                foreach(ThumbnailUrl oThumbnailUrl in ThumbnailUrls) {
                    oStrings.Add(oThumbnailUrl.ToString());
                }
            }

            return oStrings;
        }
    }
}
