/*
 * Pairs one item that carries a company lot ID with its violation and opportunity counts. T must
 * implement ICompanyLotID.
 */
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.Database.PrivateProperty.Common;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Violations {
    public class ViolationSummary<T> where T : ICompanyLotID {
        public ViolationSummary() {
            // nothing needed here
        }

        public T Item { get; set; }
        public int ViolationCount { get; set; }
        public int OpportunityCount { get; set; }
    }
}
