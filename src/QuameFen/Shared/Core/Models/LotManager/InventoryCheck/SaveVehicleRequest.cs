/*
 * Holds where a vehicle is to be saved (job, lot, row and slot) and checks it before use. The
 * constructor fills sentinel values, and Validate throws on a bad lot.
 */
using System;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.LotManager.InventoryCheck
{
    /// <summary>
    /// SaveVehicleRequest
    /// </summary>
    public class SaveVehicleRequest
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SaveVehicleRequest()
        {
            Logger.Trace("[SaveVehicleRequest:SaveVehicleRequest]");
            // -1 marks an unset id. Validate rejects any LotID below zero, so a new instance fails
            // validation until LotID is assigned.
            this.JobID = -1;
            this.LotID = -1;
            this.LotRow = String.Empty;
            this.LotSlot = String.Empty;
        }

        #endregion

        #region Public Properties
        public long JobID { get; set; }
        public long LotID { get; set; }
        public string LotRow { get; set; }
        public string LotSlot { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Validate
        /// </summary>
        public String Validate()
        {
            String sErrorMessage = null;
            // Only LotID is checked. LotID = -1 throws "Invalid Lot" and LotID = 0 passes, while
            // JobID, LotRow and LotSlot are not inspected.
            if (LotID < 0)
            {
                sErrorMessage = "Invalid Lot";
            }

            if (sErrorMessage != null)
            {
                throw new ArgumentException(sErrorMessage);
            }

            // This line is reached only when no error was found, so the returned value is always
            // null and failures surface only as the ArgumentException.
            return sErrorMessage;
        }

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
