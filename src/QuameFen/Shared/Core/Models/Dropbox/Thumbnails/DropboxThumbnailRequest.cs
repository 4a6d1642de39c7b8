/*
 * Holds one Dropbox thumbnail request: three lists of string IDs, the DropNet initializer, and two
 * ways to report the outcome, a TaskCompletionSource and a callback taking a success flag and
 * thumbnail URLs. The two-argument constructor chains to the parameterless one first, so every
 * instance gets its creation stamp. It then stores the completion source and cancellation token,
 * which only this class or subclasses can reassign.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using CloudStorage.Dropbox.StorageProvider;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.Dropbox.Thumbnails
{
    public class DropboxThumbnailRequest
    {
        #region Constructors

        public DropboxThumbnailRequest()
        {
            Logger.Trace("[DropboxThumbnailRequest:DropboxThumbnailRequest:2]");

            // Ticks are 100-nanosecond units of local time, taken once at construction.
            this.CreatedTicks = DateTime.Now.Ticks;
        }
        public DropboxThumbnailRequest(TaskCompletionSource<bool> oTaskCompletionSource, CancellationToken oCancellationToken) : this()
        {
            Logger.Trace("[DropboxThumbnailRequest:DropboxThumbnailRequest]");

            this.TaskCompletionSource = oTaskCompletionSource;
            this.CancellationToken = oCancellationToken;
        }

        #endregion Constructors

        #region Properties

        public long CreatedTicks { get; set; }

        public TaskCompletionSource<bool> TaskCompletionSource { get; protected set; }

        public CancellationToken CancellationToken { get; protected set; }

        public DropNetInitializer DropNetInitializer { get; set; }

        public List<string> JobIds { get; set; }
        public List<string> ViolationIds { get; set; }
        public List<string> TemporaryIds { get; set; }

        /// <summary>
        /// Receives a success flag and the resulting list of thumbnail URLs.
        /// </summary>
        public Action<bool, List<ThumbnailUrl>> CompletionCallback { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Lists only the creation ticks, initializer and the three ID lists. The completion
        /// source, token and callback are left out.
        /// </summary>
        public override string ToString()
        {
            return StringUtilities.GetProperties(new Dictionary<string, object>
            {
                {"CreatedTicks", this.CreatedTicks},
                {"DropNetInitializer", this.DropNetInitializer},
                {"JobIds", this.JobIds},
                {"ViolationIds", this.ViolationIds},
                {"TemporaryIds", this.TemporaryIds}

            });
        }

        #endregion Methods
    }
}
