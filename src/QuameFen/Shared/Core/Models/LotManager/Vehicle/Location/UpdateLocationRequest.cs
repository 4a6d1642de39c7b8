/*
 * Carries the job, lot, row, slot and barcode for one location update. New instances start with -1
 * IDs and empty strings, and Validate checks only whether the job ID is still unset.
 */
using System;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Location
{
    public class UpdateLocationRequest
    {
        #region Constructors and Destructor

        public UpdateLocationRequest()
        {
            Logger.Trace("[UpdateLocationRequest:UpdateLocationRequest]");

            JobID = -1;
            LotID = -1;
            Row = string.Empty;
            Slot = string.Empty;
            Barcode = string.Empty;
        }

        #endregion

        #region Properties

        public long JobID
        {
            get;
            set;
        }

        public long LotID
        {
            get;
            set;
        }

        public string Row
        {
            get;
            set;
        }

        public string Slot
        {
            get;
            set;
        }

        public string Barcode
        {
            get;
            set;
        }

        #endregion

        #region Methods

        #region Interface

        /// <summary>
        /// Only JobID is checked. A negative value throws ArgumentException with "Invalid JobID",
        /// so a freshly constructed request fails, while a JobID of 0 or more returns null. LotID
        /// and the string fields are not inspected.
        /// </summary>
        public string Validate()
        {
            string result = null;

            if (JobID < 0)
            {
                result = "Invalid JobID";
            }

            if (result != null)
            {
                throw new ArgumentException(result);
            }

            return result;
        }

        #endregion

        #region Object Overrides

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }

        #endregion

        #endregion
    }
}
