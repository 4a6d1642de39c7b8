/*
 * Holds the cloud storage type and its key and secret, as delivered in the session configuration.
 */
namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.GetConfiguration
{
    #region Using Directives

    using System;
    using BririDex.Shared.Core.WebServices;

    #endregion

    public class CloudStorageConfig : BaseJsonObject
    {
        #region Properties

        public String       Type        { get; set; }
        public String       Key         { get; set; }
        public String       Secret      { get; set; }

        #endregion

        #region Construction

        /// <summary>
        /// All three values start as empty strings rather than null, so reading them before the
        /// object is filled never yields null.
        /// </summary>
        public CloudStorageConfig()
        {
            Type = String.Empty;
            Key = String.Empty;
            Secret = String.Empty;
        }

        #endregion
    }
}
