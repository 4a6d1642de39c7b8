/*
 * Describes one lot by its numeric id and description, as listed in the configuration.
 */
namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.GetConfiguration
{
    #region Using Directives

    using System;
    using BririDex.Shared.Core.WebServices;

    #endregion

    public class LotDataObject : BaseJsonObject
    {
        #region Properties

        public Int32    ID              { get; set; }
        public String   Description     { get; set; }

        #endregion

        #region Construction

        /// <summary>
        /// Starts at id 0 with an empty description, so an unset lot never has a null description.
        /// </summary>
        public LotDataObject()
        {
            ID = 0;
            Description = String.Empty;
        }

        #endregion
    }
}
