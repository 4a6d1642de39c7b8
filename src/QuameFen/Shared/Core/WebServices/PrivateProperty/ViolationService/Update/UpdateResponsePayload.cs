/*
 * Response body for a violation update, holding the violation context and a list of display
 * strings.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using QuameFen.Shared.Core.WebServices.Common;
    using BririDex.Shared.Core.Diagnostics;
    using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Common;

    #endregion

    public class UpdateResponsePayload : RangerResponsePayload
    {
        #region Properties

        public ViolationContextDataObject    Context     { get; set; }
        /// <summary>
        /// Display is not created by the constructor, so it stays null, not empty, when no lines
        /// are filled in.
        /// </summary>
        public List<String>                  Display     { get; set; }

        #endregion

        #region Construction

        public UpdateResponsePayload()
        {
            Logger.Trace("[UpdateResponsePayload:UpdateResponsePayload]");
        }

        #endregion
    }
}
