/*
 * Carries the session configuration: the session and company ids, communication mode, signature
 * terms, cloud storage settings and the list of lots.
 */
namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.GetConfiguration
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    #endregion

    public class ConfigurationDataObject
    {
        #region Properties

        public Int64                    SessionID               { get; set; }
        public Int32                    CompanyID               { get; set; }
        public String                   CommMode                { get; set; }
        public String                   SignatureTerms          { get; set; }
        public CloudStorageConfig       CloudStorageConfig      { get; set; }
        public List<LotDataObject>      Lots                    { get; set; }

        #endregion

        #region Construction

        /// <summary>
        /// Nothing is initialised here, so the strings, CloudStorageConfig and Lots stay null
        /// unless they are filled in; check them before use.
        /// </summary>
        public ConfigurationDataObject()
        {
        }

        #endregion
    }
}
