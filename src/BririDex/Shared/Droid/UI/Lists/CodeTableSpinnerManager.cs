using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.CodeTables;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Droid.UI.Lists
{
    /// <summary>
    /// The base class for manaing spinner using a code table
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="U"></typeparam>
    public class CodeTableSpinnerManager<T, U> : BaseSpinnerManager<CodeTableElement<T, U>>
    {
        // Constants
        private const int NO_RESOURCE = 0;

        // Properties
        protected CodeTable<T, U> m_oCodeTable;

        // Constructors
        public CodeTableSpinnerManager(FragmentActivity oActivity, Spinner oSpinner, CodeTable<T, U> oCodeTable)
            : this(oActivity, oSpinner, oCodeTable, NO_RESOURCE, NO_RESOURCE) { }
        public CodeTableSpinnerManager(FragmentActivity oActivity, Spinner oSpinner, CodeTable<T, U> oCodeTable, int iLayoutResourceID, int iTextViewResourceID) : base(oActivity, oSpinner) 
        {
            Logger.Trace("[CodeTableSpinnerManager:CodeTableSpinnerManager]");
            this.m_oCodeTable = oCodeTable;
            this.m_iLayoutResourceID = iLayoutResourceID;
            this.m_iTextViewResourceID = iTextViewResourceID;
        }

        // Additional properties
        private int m_iLayoutResourceID;
        private int m_iTextViewResourceID;

        #region CodeTableSpinnerManager public methods  
        
        /// <summary>
        /// Populates the spinner
        /// </summary>
        /// <param name="oMatch">The item to pre-select.  Should be the value or code</param>
        /// <returns>Success or failure</returns>
        public override async Task<bool> Populate(CodeTableElement<T, U> oMatch)
        {
            bool bSuccess = false;
            
            // Step 1 - Check pre-condition
            Logger.Trace("[CodeTableSpinnerManager:Populate]");
            // This loads only once. While Data is non-null, later calls do nothing and return
            // false, so Data must be set back to null to reload.
            if (this.Data == null)
            {
                // Step 2 - Setup the data
                List<CodeTableElement<T, U>> colElements = this.m_oCodeTable.OrderBy(oCTE => oCTE.SortOrder).ThenBy(oCTE => oCTE.Display.ToString()).ToList();
                this.Data = colElements;
                Logger.Trace("[CodeTableSpinnerManager:Populate] this.Data.Count=" + this.Data.Count);

                // Step 3 - Setup the selection
                int iSelected = 0; // Just set the "default" to the first item
                if (oMatch != null)
                {
                    // The match is by Code, not by reference, so any element with the same code
                    // selects the loaded entry.
                    int iMatch = this.Data.FindIndex(oCTE => oCTE.Code.Equals(oMatch.Code));
                    Logger.Trace("[CodeTableSpinnerManager:Populate] iMatch=" + iMatch);
                    // An unknown code leaves the selection at the first item.
                    if (iMatch >= 0)
                    {
                        iSelected = iMatch;
                    }
                }

                // Step 4 - Just run the whole thing on the UI thread
                this.Activity.RunOnUiThread(() =>
                {
                    Logger.Trace("[CodeTableSpinnerManager:Populate] Upadate the UI");

                    // Set the adapter
                    CodeTableAdapter<T, U> oAdapter = new CodeTableSpinnerManager<T, U>.CodeTableAdapter<T, U>(this.m_iLayoutResourceID, this.m_iTextViewResourceID) { AdapterData = this.Data, AdapterContext = this.Activity};
                    this.Spinner.Adapter = oAdapter;

                    // Set the selection, if found
                    if (iSelected > 0)
                    {
                        this.Spinner.SetSelection(iSelected);
                    }
                });

                // Set this to true at the end so that it doesn't get cleared when Populate is called again.  It must be null to update
                bSuccess = true;
            }

            // Step last - log it
            Logger.Trace("[CodeTableSpinnerManager:Populate] Done");

            return bSuccess;
        }

        #endregion

        /// <summary>
        /// The adapter for the spinner.  Does custom re-writing for display
        /// </summary>
        protected class CodeTableAdapter<V, W> : BaseListCollectionAdapter<CodeTableElement<V, W>>
        {
            // Just some arbitrages as default values
            private int m_iLayoutResourceID = Android.Resource.Layout.SimpleSpinnerDropDownItem;
            private int m_iTextViewResourceID = Android.Resource.Id.Text1;

            // Constructors
            public CodeTableAdapter() : this(NO_RESOURCE, NO_RESOURCE) {}
            public CodeTableAdapter(int iLayoutResourceID, int iTextViewResourceID) : base()
            {
                Logger.Trace("[CodeTableSpinnerManager:CodeTableAdapter:CodeTableAdapter]");
                // Both IDs must be positive to replace the defaults. If either is 0 (NO_RESOURCE),
                // both built-in spinner resources are kept.
                if(iLayoutResourceID > 0 && iTextViewResourceID > 0)
                {
                    Logger.Trace("[CodeTableSpinnerManager:CodeTableAdapter:CodeTableAdapter] Custom Resources");
                    this.m_iLayoutResourceID = iLayoutResourceID;
                    this.m_iTextViewResourceID = iTextViewResourceID;
                }
            }

            public override int GetItemViewType(int iPosition)
            {
                return this.m_iLayoutResourceID;
            }

            /// <summary>
            /// The row view is filled but not created here. If the layout has no view with the text
            /// ID, the row is returned unchanged.
            /// </summary>
            public override View PopulateView(int iPosition, View oView, ViewGroup oParent)
            {
                //You must use a custom layout and find the resource
                TextView oText = oView.FindViewById<TextView>(this.m_iTextViewResourceID);
                if (oText != null)
                {
                    // The text is the element's Display, not its Code.
                    oText.Text = this[iPosition].Display.ToString().ForceString();
                }

                return oView;
            }
        }
    }
}
