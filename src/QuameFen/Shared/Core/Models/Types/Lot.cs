/*
 * Lot identifier and description, built either with defaults or from a GetConfiguration
 * LotDataObject.
 */
using System;

using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.Types
{
    public class Lot
    {
        #region Constructors and Destructor

        public Lot()
        {
            ID = -1;
            Description = string.Empty;
        }

        public Lot(WebServices.General.AppSessionService.GetConfiguration.LotDataObject oLot)
        {
            // A null oLot assigns nothing, so ID stays 0 and Description null, unlike the -1 and
            // empty string set by the parameterless constructor.
            if (oLot != null)
            {
                ID = oLot.ID;
                Description = oLot.Description;
            }
        }

        #endregion

        #region Properties

        public long ID
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        #endregion

        #region Methods

        #region Object Overrides

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }

        #endregion

        #endregion
    }
}
