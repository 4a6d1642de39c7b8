/*
 * Drives two linked Android spinners: one of vehicle makes, and one of models for the chosen make,
 * both loaded through VehicleMakeModelModel. Populate loads the make list once and selects the
 * given make by a trimmed, case-insensitive match. It then loads the models for that make and
 * selects the given model the same way. After that, choosing a make reloads the model list with no
 * model preselected. Placeholder entries stand for no choice and come back as empty strings from
 * the two getter overrides.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI.Lists;
using QuameFen.Shared.Core.Models.LotManager;

namespace QuameFen.Shared.Droid.UI.Common
{
    public class RangerVehicleMakeModelListManager : BaseMasterDetailSpinnerManager<string, string>
    {
        /// <summary>
        /// Placeholder text handed to GetMakes with the make list's extra entries;
        /// GetMasterSelected compares against it exactly, spaces included.
        /// </summary>
        protected const string MASTER_BLANK_SELECTION = " <Make> ";
        protected const string DETAIL_BLANK_SELECTION = " <Model> ";

        /// <summary>
        /// Stays set until the first make selection event arrives. That event is dropped so it
        /// cannot replace the model list Populate just filled, with the caller's model selected, by
        /// one with no model selected.
        /// </summary>
        protected bool bFirstItemChanged = true;

        protected MakeAdapter MasterAdapter { get; set; }

        protected MakeAdapter DetailAdapter { get; set; }

        public RangerVehicleMakeModelListManager(FragmentActivity oActivity, Spinner oMakeSpinner, Spinner oModelSpinner)
            : base(oActivity, oMakeSpinner, oModelSpinner)
        {
            Logger.Trace("[RangerVehicleMakeModelListManager:VehicleMakeModelListManager]");
        }

        private async void SpinnerMaster_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Logger.Trace("[RangerVehicleMakeModelListManager:SpinnerMaster_ItemSelected] e.Position=" + e.Position);
            if (bFirstItemChanged)
            {
                bFirstItemChanged = false;
                Logger.Trace("[RangerVehicleMakeModelListManager:SpinnerMaster_ItemSelected] IGNORED!");
            }
            else
            {
                // MasterData is the list bound to the make spinner, so the event position indexes
                // it directly; the model is passed as null, so the new list stays at position 0.
                await PopulateDetail(MasterData[e.Position], null);
            }
        }

        public async override Task<bool> Populate(string sMake, string sModel)
        {
            // Start with the fresh master list, and also populate the detail list as well:
            bool bSuccess = false;
            // PopulateMaster returns false once the make list is loaded, so any later call returns
            // false and leaves the model list unchanged.
            if (await PopulateMaster(sMake, sModel))
            {
                if (sMake != null) {
                    // Swaps the caller's make for the spinner's current entry, e.g. "ford "
                    // becomes a matched "Ford"; with no match the spinner stays at position 0. A
                    // null make skips this and reaches PopulateDetail as null.
                    sMake = GetMasterSelected();
                }
                bSuccess = await PopulateDetail(sMake, sModel);
            }
            return bSuccess;
        }

        protected async Task<bool> PopulateMaster(string sMake, string sModel)
        {
            bool bSuccess = false;
            Logger.Trace("[RangerVehicleMakeModelListManager:PopulateMaster]");
            // Only the first call builds the make list and attaches the selection handler, so the
            // handler is attached once.
            if (this.MasterData == null)
            {
                // If the reference master list does not exist yet, then load it:
                    var vehicleMakeModel = new VehicleMakeModelModel();
                     this.MasterData  =await vehicleMakeModel.GetMakes(new List<string>{ MASTER_BLANK_SELECTION} ,sMake);

                    Logger.Trace("[RangerVehicleMakeModelListManager:PopulateMaster] this.MasterData.Count=" + this.MasterData.Count);
                    int iPosition = 0;
                    if (sMake != null)
                    {
                        // Ignores surrounding spaces and case: sMake " HONDA" matching an entry
                        // "Honda" at index 4 gives iPosition 4. With no match, FindIndex gives -1
                        // and the position stays 0.
                        int iMatch = this.MasterData.FindIndex(make => make.Trim().ToLower().Equals(sMake.Trim().ToLower()));
                        Logger.Trace("[RangerVehicleMakeModelListManager:PopulateMaster] iMatch=" + iMatch);
                        if (iMatch >= 0)
                        {
                            iPosition = iMatch;
                        }
                    }

                    Logger.Trace("[RangerVehicleMakeModelListManager:PopulateMaster] Update the UI");
                    MasterAdapter = new MakeAdapter { AdapterData = this.MasterData, AdapterContext = Activity };
                    MasterSpinner.Adapter = MasterAdapter;
                    if (iPosition > 0)
                    {
                        MasterSpinner.SetSelection(iPosition);
                    }
                    // Attached after the adapter and initial selection are set; its first event is
                    // skipped through bFirstItemChanged.
                    MasterSpinner.ItemSelected += SpinnerMaster_ItemSelected;

                    bSuccess = true;
            }
            Logger.Trace("[RangerVehicleMakeModelListManager:PopulateMaster] Done");
            return bSuccess;
        }

        protected async Task<bool> PopulateDetail(string sMake, string sModel)
        {
            bool bSuccess = false;
            Logger.Trace("[RangerVehicleMakeModelListManager:PopulateDetail] sMake=" + StringUtilities.ForceString(sMake));
            Logger.Trace("[RangerVehicleMakeModelListManager:PopulateDetail] sModel=" + StringUtilities.ForceString(sModel));

            var vehicleMakeModel = new VehicleMakeModelModel();
            // Rebuilt on every call, replacing DetailData and the model spinner's adapter. When
            // called from Populate, sMake may be null or empty.
            this.DetailData      = await vehicleMakeModel.GetModels(sMake, new List<string>{ DETAIL_BLANK_SELECTION} ,sModel);

            Logger.Trace("[RangerVehicleMakeModelListManager:PopulateDetail] this.DetailData.Count=" + this.DetailData.Count);
            int iPosition = 0;
            if (sModel != null)
            {
                // Same trimmed, case-insensitive match as for makes; a null or unmatched model
                // leaves position 0.
                int iMatch = this.DetailData.FindIndex(model => model.Trim().ToLower().Equals(sModel.Trim().ToLower()));
                Logger.Trace("[RangerVehicleMakeModelListManager:PopulateDetail] iMatch=" + iMatch);
                if (iMatch >= 0)
                {
                    iPosition = iMatch;
                }
            }

            Logger.Trace("[RangerVehicleMakeModelListManager:PopulateDetail] Update the UI");
            DetailAdapter = new MakeAdapter { AdapterData = this.DetailData, AdapterContext = Activity };
            DetailSpinner.Adapter = DetailAdapter;
            if (iPosition > 0)
            {
                DetailSpinner.SetSelection(iPosition);
            }
            bSuccess = true;

            Logger.Trace("[RangerVehicleMakeModelListManager:PopulateDetail] Done");
            return bSuccess;
        }

        public override string GetMasterSelected()
        {
            string sMasterSelected = base.GetMasterSelected();
            // Exact comparison, so only the untouched placeholder becomes an empty string.
            if (sMasterSelected.Equals(MASTER_BLANK_SELECTION))
            {
                sMasterSelected = String.Empty;
            }
            return sMasterSelected;
        }

        public override string GetDetailSelected()
        {
            string sDetailSelected = base.GetDetailSelected();
            if (sDetailSelected.Equals(DETAIL_BLANK_SELECTION))
            {
                sDetailSelected = String.Empty;
            }
            return sDetailSelected;
        }

        /// <summary>
        /// Binds a list of strings to the shared spinner item layout and writes each entry into its
        /// text view; both the make and model spinners use it.
        /// </summary>
        protected class MakeAdapter : BaseListCollectionAdapter<string>
        {
            public MakeAdapter()
                : base()
            {
            }

            public override int GetItemViewType(int position)
            {
                // Every position reports the same view type, the layout's resource id.
                return global::Shared.Droid.Resource.Layout.ranger_shared_spinner_item;
            }

            public override View PopulateView(int iPosition, View oView, ViewGroup parent)
            {
                Logger.Trace("[RangerVehicleMakeModelListManager:MakeAdapter:PopulateView] m_oItems[iPosition]=" + StringUtilities.ForceString(this[iPosition]));
                TextView oTextView = oView.FindViewById<TextView>(global::Shared.Droid.Resource.Id.shared_spinner_item_text);
                // A view without the text view is returned unchanged.
                if (oTextView != null)
                {
                    oTextView.Text = StringUtilities.ForceString(this[iPosition]);
                }
                // The system always dereferences the drop down, so we don't need to override it.
                return oView;
            }
        }

        /// <summary>
        /// Same behaviour as MakeAdapter, with its own trace prefix.
        /// </summary>
        protected class ModelAdapter : BaseListCollectionAdapter<string>
        {
            public ModelAdapter()
                : base()
            {
            }

            public override int GetItemViewType(int position)
            {
                return global::Shared.Droid.Resource.Layout.ranger_shared_spinner_item;
            }

            public override View PopulateView(int iPosition, View oView, ViewGroup parent)
            {
                Logger.Trace("[RangerVehicleMakeModelListManager:ModelAdapter:PopulateView] m_oItems[iPosition]=" + StringUtilities.ForceString(this[iPosition]));
                TextView oTextView = oView.FindViewById<TextView>(global::Shared.Droid.Resource.Id.shared_spinner_item_text);
                if (oTextView != null)
                {
                    oTextView.Text = StringUtilities.ForceString(this[iPosition]);
                }
                // The system always dereferences the drop down, so we don't need to override it.
                return oView;
            }
        }
    }
}
