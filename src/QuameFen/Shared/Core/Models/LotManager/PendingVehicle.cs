/*
 * Holds the fields entered for a vehicle awaiting admission to a lot, which PendingModel copies
 * into its SaveJob requests, and checks that enough of them are filled. The constructor sets every
 * string to empty so the length checks in Validate work from the start. Year is the only property
 * whose setter enforces a format.
 */
using System;
using BririDex.Shared.Core.Utilities;


namespace QuameFen.Shared.Core.Models.LotManager
{
    public class PendingVehicle
    {
        #region Fields

        /// <summary>
        /// Backing store for Year; the Year setter only stores values of length 0, 2 or 4.
        /// </summary>
        protected String m_sYear;

        #endregion


        #region Constructors

        public PendingVehicle()
        {
            JobID = String.Empty;
            LotID = String.Empty;
            Barcode = String.Empty;
            Notes = String.Empty;
            // Year goes through its checking setter here, which accepts the empty string.
            Year = String.Empty;
            Color = String.Empty;
            Make = String.Empty;
            Model = String.Empty;
            VIN = String.Empty;
            LicensePlate = String.Empty;
            LicensePlateState = String.Empty;
            AdmitStartTimeType = StartTimeType.NOW;
            AdmitStartTimestamp = DateTime.MinValue;
        }

        #endregion


        #region Properties

        /// <summary>
        /// PendingModel sends the member name as text, so renaming a member changes what the
        /// service receives.
        /// </summary>
        public enum StartTimeType
        {
            NOW,
            DROP,
            CLR
        }

        public String JobID { get; set; }

        public String LotID { get; set; }

        public String Barcode { get; set; }

        public String Notes { get; set; }

        public String Year
        {
            get
            {
                return m_sYear;
            }

            set
            {
                // Only the length is checked, not the characters: 99 and 1999 pass, while null or
                // a length such as 3 throws ArgumentException and leaves the old value in place.
                if (value != null && (value.Length == 0 || value.Length == 2 || value.Length == 4))
                {
                    m_sYear = value;
                }
                else
                {
                    throw new ArgumentException("Invalid year.  Must be blank, two digits, or four digits.");
                }
            }
        }

        public String Color { get; set; }

        public String Make { get; set; }

        public String Model { get; set; }

        public String VIN { get; set; }

        public String LicensePlate { get; set; }

        public String LicensePlateState { get; set; }

        public StartTimeType AdmitStartTimeType { get; set; }

        public DateTime AdmitStartTimestamp { get; set; }

        #endregion


        #region Methods

        /// <summary>
        /// Returns true or throws and never returns false. LotID is required first, then all ten
        /// text fields are counted, LotID included, so the threshold of three means LotID plus two
        /// others; for example LotID, Make and VIN give a count of 3 and pass. Fields are read
        /// through Length, so none may be null.
        /// </summary>
        public bool Validate()
        {
            var bResult = false;
            if (LotID.Length == 0)
            {
                throw new ArgumentException("A Lot must be selected.");
            }
            else
            {
                int lFilledCount = 0;

                if (LotID.Length > 0) lFilledCount++;
                if (Barcode.Length > 0) lFilledCount++;
                if (Notes.Length > 0) lFilledCount++;
                if (Year.Length > 0) lFilledCount++;
                if (Color.Length > 0) lFilledCount++;
                if (Make.Length > 0) lFilledCount++;
                if (Model.Length > 0) lFilledCount++;
                if (VIN.Length > 0) lFilledCount++;
                if (LicensePlate.Length > 0) lFilledCount++;
                if (LicensePlateState.Length > 0) lFilledCount++;

                // Require at least three filled out fields: The Lot and any two additional fields.
                if (lFilledCount < 3)
                {
                    throw new ArgumentException("Lot and two additional fields must be filled out");
                }
                else
                {
                    bResult = true;
                }
            }
            return bResult;
        }


        public override String ToString()
        {
            return StringUtilities.GetProperties(this);
        }

        #endregion
    }
}
