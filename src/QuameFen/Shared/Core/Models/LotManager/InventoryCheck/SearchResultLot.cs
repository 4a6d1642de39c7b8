/*
 * Model for one lot inside an inventory check search result, filled from the lot data object the
 * web service returns; SearchResult builds one of these for each source lot.
 */
using System;

using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.WebServices.LotManager.ListInventoryChecks;

namespace QuameFen.Shared.Core.Models.LotManager.InventoryCheck
{
    /// <summary>
    /// SearchResultLot
    /// </summary>
    public class SearchResultLot
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SearchResultLot()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SearchResultLot(InventoryCheckLotDataObject oInventoryCheckLot)
        {
            // Only ID and Description are copied. The parameterless constructor leaves ID at 0 and
            // Description null.
            this.ID = oInventoryCheckLot.ID;
            this.Description = oInventoryCheckLot.Description;
        }

        #endregion

        #region Public Properties
        public long ID { get; set; }
        public string Description { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// ToString
        /// </summary>
        public override String ToString()
        {
            return StringUtilities.GetProperties(this);
        }

        #endregion

    }
}
