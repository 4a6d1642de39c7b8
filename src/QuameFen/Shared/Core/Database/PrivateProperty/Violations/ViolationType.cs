/*
 * Holds one violation type as a SQLite row. Its columns mirror ViolationTypeDataObject's fields,
 * plus CompanyLotID and a local auto-increment key.
 */
using SQLite;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Violations
{
    // class ViolationType
    public class ViolationType : BririDex.Shared.Core.Database.BaseTable
    {
        // ctor()
        public ViolationType()
        {
        }

        [AutoIncrement, PrimaryKey]
        public int ViolationTypeInternalID { get; set; } // SQLite primary key column

        /// <summary>
        /// Indexed but neither unique nor the key, so the same ViolationTypeID may appear in
        /// several rows, for instance under different CompanyLotID values.
        /// </summary>
        [Indexed]
        public long ViolationTypeID { get; set; }

        [Indexed]
        public long CompanyLotID { get; set; }

        /// <summary>
        /// Declared long here, where ViolationTypeDataObject uses int, so copying from it widens
        /// without loss.
        /// </summary>
        public long CompanyID { get; set; }

        public string Description { get; set; }

        public int? Order { get; set; }

        public string Category { get; set; }

        public string RulesCount { get; set; }

        public string LotCount { get; set; }

        public bool WarningTagRequiredPossibly { get; set; }

        public bool IsDeleted { get; set; }
    }
}
