using CloudStorage.Common.Diagnostics;

namespace QuameFen.Shared.Core.Models.Dropbox
{
    /// <summary>
    /// Plugged into the cloud-storage client's logger list, so its messages land in the app's trace.
    /// </summary>
    public class CloudStorageLogger : ICloudStorageLogger
    {
        public CloudStorageLogger()
        {
        }

        public void Trace(string sMessage)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[CloudStorageLogger:Trace] " + sMessage);
        }
    }
}
