/*
 * Turns one inventory check data object from the list-inventory-checks web service into a model,
 * along with its lots. The mapping constructor copies the check's scalar fields and wraps each lot
 * data object in a SearchResultLot. The parameterless constructor leaves every property at its C#
 * default, so Lots is null there.
 */
using System;
using System.Collections.Generic;

using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.WebServices.LotManager.ListInventoryChecks;

namespace QuameFen.Shared.Core.Models.LotManager.InventoryCheck
{
    /// <summary>
    /// SearchResult
    /// </summary>
    public class SearchResult
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SearchResult()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SearchResult(InventoryCheckDataObject oInventoryCheck)
        {
            // A null oInventoryCheck throws NullReferenceException here, because the argument is
            // read without a check.
            this.InventoryCheckID = oInventoryCheck.ID;
            this.CompanyID = oInventoryCheck.CompanyID;
            this.Description = oInventoryCheck.Description;
            this.CreatedUsername = oInventoryCheck.CreatedUsername;
            this.CreatedDate = oInventoryCheck.CreatedDate;
            this.ClosedUsername = oInventoryCheck.ClosedUsername;
            this.ClosedDate = oInventoryCheck.ClosedDate;
            this.IsDeleted = oInventoryCheck.IsDeleted;
            // Lots is created before the null check, so a check with no lot data yields an empty
            // list rather than null. Each source lot becomes one SearchResultLot, in the same
            // order as the source.
            this.Lots = new List<SearchResultLot>();
            if (oInventoryCheck.Lots != null)
            {
                foreach (InventoryCheckLotDataObject oInventoryCheckLot in oInventoryCheck.Lots)
                {
                    this.Lots.Add(new SearchResultLot(oInventoryCheckLot));
                }
            }
        }

        #endregion

        #region Public Properties
        public long InventoryCheckID { get; set; }
        public long CompanyID { get; set; }
        public string Description { get; set; }
        public string CreatedUsername { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ClosedUsername { get; set; }
        public DateTime ClosedDate { get; set; }
        public bool IsDeleted { get; set; }
        public List<SearchResultLot> Lots { get; set; }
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
