using BririDex.Shared.Core.Diagnostics;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Widget;
using Android.Support.V4.App;

namespace BririDex.Shared.Droid.UI.Lists
{
    public class BaseMasterDetailSpinnerManager<T, U> : BaseSpinnerManager<T>
    {
        // Constructor
        public BaseMasterDetailSpinnerManager(FragmentActivity oActivity, Spinner oMasterSpinner, Spinner oDetailSpinner) : base(oActivity, oMasterSpinner)
        {
            DetailSpinner = oDetailSpinner;
        }

        // Properties - Base this for speed and convenience sake
        protected List<T> MasterData { get { return this.Data; } set { this.Data = value; } }
        protected Spinner MasterSpinner { get { return this.Spinner; } set { this.Spinner = value; } }

        // Additional properties
        protected List<U> DetailData { get; set; }
        /// <summary>
        /// The detail list and spinner are kept separately from the master, so each has its own
        /// selection lookup.
        /// </summary>
        protected Spinner DetailSpinner { get; set; }

        /// <summary>
        /// Gets the Master Match
        /// </summary>
        /// <returns><see cref="T"/></returns>
        public virtual T GetMasterSelected()
        {
            return this.GetSelected();
        }

        /// <summary>
        /// Gets the Detail Match
        /// </summary>
        /// <returns><see cref="U"/></returns>
        public virtual U GetDetailSelected()
        {
            // The same index rule applies as for the master: DetailData must be in the same order
            // as the detail spinner's items.
            return this.GetSelected<U>(this.DetailData, this.DetailSpinner);
        }

        /// <summary>
        /// Shouldn't be called.  The assumption is that there is a master-detail relationship
        /// and PopulateAll() method should be used instead
        /// </summary>
        /// <param name="oMatch"><see cref="T"/></param>
        /// <returns><see cref="bool"/></returns>
        public override async Task<bool> Populate(T oMatch)
        {
            // Populate(T) always fails here, so master-detail callers must use the two-argument
            // overload. Because the method is async, the exception comes out of the returned task,
            // not at the call itself.
            throw new System.NotSupportedException("[BaseMasterDetailSpinnerManager:Populate] Populate(T) not supported.  Use Populate(T,U) instead.");
        }

        /// <summary>
        /// Populate the Master-Detail spinners, trying match both if possible
        /// </summary>
        /// <param name="oMasterMatch"></param>
        /// <param name="oDetailMatch"></param>
        /// <returns></returns>
        public virtual async Task<bool> Populate(T oMasterMatch, U oDetailMatch)
        {
            return false;
        }
    }
}
