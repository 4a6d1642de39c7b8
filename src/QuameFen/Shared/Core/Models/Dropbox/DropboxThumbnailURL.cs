using System;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.Dropbox
{
    /// <summary>
    /// Recognises and unwraps links that use the thumbnail scheme; the part after the scheme is
    /// treated as the storage path.
    /// </summary>
    public class DropboxThumbnailURL
    {
        #region Public Constants 
        public const string SCHEME_THUMBNAIL = @"dropthumb://";
        #endregion

        #region Constructors
        public DropboxThumbnailURL()
        {
        }
        #endregion

        #region Public Static Methods
        public static bool IsDropboxThumbnailURL(string sURL)
        {
            bool bMatch = false;
            if(sURL != null)
            {
                if(sURL.StartsWith(SCHEME_THUMBNAIL) == true)
                {
                    bMatch = true;
                }
            }

            Logger.Trace("[DropboxThumbnailURL:IsDropboxThumbnailURL] bMatch=" + bMatch);
            return bMatch;
        }

        public static string GetPath(string sURL)
        {
            string sPath = String.Empty;
            if(IsDropboxThumbnailURL(sURL) == true)
            {
                sPath = sURL.Substring(SCHEME_THUMBNAIL.Length).ForceString();
            }

            Logger.Trace("[DropboxThumbnailURL:GetPath] sPath=" + sPath);
            return sPath;
        }
        #endregion
    }
}
