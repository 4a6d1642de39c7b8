/*
 * Fills a Spinner with violation types loaded through ViolationModel, optionally headed by a blank
 * placeholder whose ViolationTypeID is INVALID_ID. Populate loads the list into the base class's
 * Data only once and finds the entry matching the given violation type. It then sets a
 * ViolationTypeAdapter and the selection on the UI thread. The adapter reports the shared spinner
 * item layout as its view type and writes each type's Description into the row's text view.
 */
namespace QuameFen.Shared.Droid.UI.PrivateProperty.Common {
    using BririDex.Shared.Core.Diagnostics;
    using BririDex.Shared.Core.Utilities;
    using BririDex.Shared.Droid.UI.Lists;
    using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
    using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
    using Android.App;
    using Android.Support.V4.App;
    using Android.Views;
    using Android.Widget;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// RangerViolationTypeListManager : BaseSpinnerManager of ViolationType
    /// </summary>
    public class RangerViolationTypeListManager : BaseSpinnerManager<ViolationType> {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oActivity">FragmentActivity</param>
        /// <param name="oMainSpinner">Spinner</param>
        /// <param name="bIncludeBlank">bool</param>
        public RangerViolationTypeListManager(FragmentActivity oActivity, Spinner oMainSpinner, bool bIncludeBlank)
            : base(oActivity, oMainSpinner) {
            Logger.Trace("[RangerViolationTypeListManager:RangerViolationTypeListManager]");
            // Read by Populate only on the first load; changing it after Data is filled has no
            // effect.
            m_bIncludeBlank = bIncludeBlank;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Blank string value for the Spinner's first element
        /// </summary>
        protected const string MASTER_BLANK_SELECTION = " <Violation Type> ";
        /// <summary>
        /// Generic Invalid ViolationTypeID Value
        /// </summary>
        public const int INVALID_ID = 0;
        #endregion Properties

        #region Fields
        /// <summary>
        /// bool
        /// </summary>
        protected bool m_bIncludeBlank;
        #endregion Fields

        #region Methods
        /// <summary>
        /// Populate
        /// </summary>
        /// <param name="oMatch">ViolationType</param>
        /// <returns>Task of bool</returns>
        public override async Task<bool> Populate(ViolationType oMatch) {
            bool bResultV = false;
            Logger.Trace("[RangerViolationTypeListManager:Populate]");
            // Runs only while Data is null. Later calls change nothing and return false, so a
            // second call cannot select a different match.
            if (Data == null) {
                var oGetModel = new ViolationModel();
                // A null result from the model becomes an empty list, so the blank insert and the
                // FindIndex below still work.
                Data = await oGetModel.GetViolationTypes();
                if (Data == null) {
                    Data = new List<ViolationType>();
                }
                if (m_bIncludeBlank) {
                    // The placeholder goes at index 0, which moves every loaded type down by one
                    // position.
                    Data.Insert(0, new ViolationType {
                        Description = MASTER_BLANK_SELECTION,
                        ViolationTypeID = INVALID_ID
                    });
                }

                Logger.Trace("[RangerViolationTypeListManager:Populate] m_oMasterDataList.Count=" + Data.Count);
                // Defaults to the first entry, which is the blank placeholder when one is included
                // and otherwise the first loaded type.
                int iSelected = 0;
                if (oMatch != null) {
                    int iMatch =
                        Data.FindIndex(v => v.ViolationTypeID == oMatch.ViolationTypeID);
                    Logger.Trace("[RangerViolationTypeListManager:Populate] iMatch=" + iMatch);
                    if (iMatch >= 0) {
                        iSelected = iMatch;
                    }
                }
                // Adapter and selection changes are posted to the UI thread, because Android
                // requires views to be updated there.
                Activity.RunOnUiThread(() => {
                    Logger.Trace("[RangerViolationTypeListManager:Populate] Upadate the UI");
                    var adapter = new ViolationTypeAdapter {
                        AdapterData = Data,
                        AdapterContext = Activity
                    };
                    Spinner.Adapter = adapter;
                    // Index 0 needs no call, because a newly set adapter starts on its first item.
                    if (iSelected > 0) {
                        Spinner.SetSelection(iSelected);
                    }
                });
                // True means the list was loaded and the UI update was handed to the UI thread,
                // not that the update has already run.
                bResultV = true;
            }
            Logger.Trace("[RangerViolationTypeListManager:Populate] Done");
            return bResultV;
        }
        #endregion Methods

        #region Adapter
        /// <summary>
        /// ViolationTypeAdapter : BaseListCollectionAdapter of ViolationType
        /// </summary>
        protected class ViolationTypeAdapter : BaseListCollectionAdapter<ViolationType> {
            public override int GetItemViewType(int position) {
                // Every row reports the same layout resource id as its view type.
                return global::Shared.Droid.Resource.Layout.ranger_shared_spinner_item;
            }

            public override View PopulateView(int iPosition, View oView, ViewGroup parent) {
                Logger.Trace("[RangerViolationTypeListManager:ViolationTypeAdapter:PopulateView] m_oItems[iPosition]=" + StringUtilities.ForceString(this[iPosition]));
                var tv = oView.FindViewById<TextView>(global::Shared.Droid.Resource.Id.shared_spinner_item_text);
                if (tv != null) {
                    // A null item yields empty text instead of an exception.
                    tv.Text = this[iPosition] != null ? StringUtilities.ForceString(this[iPosition].Description) : string.Empty;
                }
                return oView;
            }
        }
        #endregion Adapter
    }
}
