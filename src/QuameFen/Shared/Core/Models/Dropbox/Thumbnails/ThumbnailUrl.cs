using System;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.Dropbox.Thumbnails
{
    public class ThumbnailUrl
    {
        #region Constants

        public const string URI_DELIMITER = "://";

        /// <summary>
        /// GetScheme writes this for any type other than Dropbox or File. ParseType matches neither
        /// prefix against it, so it parses back as Unknown.
        /// </summary>
        public const string SCHEME_UNKNOWN = "unknown";
        public const string SCHEME_FILE = "file";
        public const string SCHEME_DROPBOX = "dropthumb";

        #endregion Constants

        #region Constructors

        public ThumbnailUrl()
        {
        }
        public ThumbnailUrl(string sUrl)
        {
            // Parsing never throws: null, empty or malformed input gives type Unknown and an empty
            // path.
            this.Parse(sUrl: sUrl);
        }
        public ThumbnailUrl(ThumbnailUrlType eType, string sPath)
        {
            this.Type = eType;
            this.Path = sPath;
        }

        #endregion Constructors

        #region Properties

        public ThumbnailUrlType Type { get; set; }

        public string Path { get; set; }

        #endregion Properties

        #region Methods

        protected void Parse(string sUrl)
        {
            var eType = ThumbnailUrlType.Unknown;
            var sPath = string.Empty;

            if (sUrl != null && sUrl.Length > 0)
            {
                var arParts = sUrl.Split(new string[] { ThumbnailUrl.URI_DELIMITER }, StringSplitOptions.None);

                if (arParts != null && arParts.Length == 2)
                {
                    eType = this.ParseType(sType: arParts[0]);
                    sPath = arParts[1];
                }
            }

            this.Type = eType;
            this.Path = sPath;

            Logger.Trace("[ThumbnailUrl:ParseType] Type=" + this.Type.ToString());
            Logger.Trace("[ThumbnailUrl:ParseType] Path=" + this.Path);
        }
        protected ThumbnailUrlType ParseType(string sType)
        {
            var eType = ThumbnailUrlType.Unknown;

            if (sType != null)
            {
                // This is a case-insensitive prefix test checked before File, so "DropThumbX"
                // still maps to Dropbox.
                if (sType.ToLower().StartsWith(ThumbnailUrl.SCHEME_DROPBOX))
                {
                    eType = ThumbnailUrlType.Dropbox;
                }
                else if (sType.ToLower().StartsWith(ThumbnailUrl.SCHEME_FILE))
                {
                    eType = ThumbnailUrlType.File;
                }
            }

            Logger.Trace("[ThumbnailUrl:ParseType] eType=" + eType);

            return eType;
        }

        protected string GetScheme(ThumbnailUrlType eType)
        {
            var sScheme = ThumbnailUrl.SCHEME_UNKNOWN;

            switch (eType)
            {
                case ThumbnailUrlType.Dropbox:
                    sScheme = ThumbnailUrl.SCHEME_DROPBOX;
                    break;
                case ThumbnailUrlType.File:
                    sScheme = ThumbnailUrl.SCHEME_FILE;
                    break;
            }

            Logger.Trace("[ThumbnailUrl:GetScheme] sScheme=" + sScheme);

            return sScheme;
        }

        public override string ToString()
        {
            return string.Format("{0}{1}{2}", this.GetScheme(eType: this.Type), ThumbnailUrl.URI_DELIMITER, this.Path);
        }

        #endregion Methods
    }
}
