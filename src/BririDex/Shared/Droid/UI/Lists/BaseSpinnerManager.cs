using Android.Content;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.CodeTables;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace BririDex.Shared.Droid.UI.Lists
{
    /// <summary>
    /// Base class for spinner population and management
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BaseSpinnerManager<T>
    {
        // Constructor
        public BaseSpinnerManager(FragmentActivity oActivity, Spinner oSpinner)
        {
            // Setup the properties
            this.Activity = oActivity;
            this.Spinner = oSpinner;
        }

        // Properties
        protected FragmentActivity Activity { get; private set; }
        protected List<T> Data { get; set; }
        protected Spinner Spinner { get; set; }

        /// <summary>
        /// Gets the selected item in the spinner, if any
        /// </summary>
        /// <returns></returns>
        public virtual T GetSelected()
        {
            return this.GetSelected<T>(this.Data, this.Spinner);
        }

        /// <summary>
        /// Gets the selected item in the spinner, if any
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <param name="oList"></param>
        /// <param name="oSpinner"></param>
        /// <returns></returns>
        protected virtual V GetSelected<V>(List<V> oList, Spinner oSpinner)
        {
            V val = default(V);

            // The selected item id is used directly as a list index, so the adapter must report
            // positions as item ids. With no selection the id is negative, and the default value
            // is returned.
            long lSelected = oSpinner.SelectedItemId;
            Logger.Trace("[BaseSpinnerManager:GetSelected] lSelected=" + lSelected);
            // A null list, a negative id or an id past the end all give default(V), never an
            // exception. For example, Count 3 with id 3 returns default.
            if (oList != null && lSelected >= 0 && oList.Count > lSelected)
            {
                val = oList[(int)lSelected];
            }

            Logger.Trace("[BaseSpinnerManager:GetSelected] oResult=" + StringUtilities.ForceString(val));
            return val;
        }

        /// <summary>
        /// Sets the selected item in the spinner
        /// </summary>
        /// <param name="oMatch"></param>
        /// <returns></returns>
        public virtual bool SetSelected(T oMatch)
        {
            bool bSuccess = false;

            // FindMatch decides which position matches. The base returns -1, so without an
            // override SetSelected never changes the spinner and returns false.
            int iMatchIndex = this.FindMatch(oMatch);
            Logger.Trace("[BaseSpinnerManager:SetSelected] iMatchIndex=" + iMatchIndex);
            if (iMatchIndex >= 0)
            {
                this.Spinner.SetSelection(iMatchIndex);
                bSuccess = true;
            }

            Logger.Trace("[BaseSpinnerManager:SetSelected] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Finds the match of the supplied item.  Overridable because it's datatype dependent
        /// </summary>
        /// <param name="oMatch"></param>
        /// <returns></returns>
        protected virtual int FindMatch(T oMatch)
        {
            // This returns a spinner position, or any negative value for no match.
            return -1;
        }

        /// <summary>
        /// Populates the spinner, optionally setting the selection
        /// </summary>
        /// <param name="oMatch">The item to pre-select</param>
        /// <returns>Success or failure</returns>
        public virtual async Task<bool> Populate(T oMatch = default(T))
        {
            // The base has nothing to load, so it reports success without touching the spinner.
            bool bSuccess = true;
            return bSuccess;
        }
    }
}
