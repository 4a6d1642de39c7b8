/*
 * Fills a spinner with lots fetched from a configuration model, optionally headed by a blank
 * placeholder entry, and selects the row whose ID matches a given lot. Loading happens only while
 * Data is still null, so later Populate calls return false and leave the spinner as it is. The
 * adapter is built and attached on the UI thread after the awaited fetch completes.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.App;
using Java.Lang;
using Android.Runtime;

using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.Models;
using QuameFen.Shared.Core.Models.Types;

namespace QuameFen.Shared.Droid.UI.Common
{
	public class RangerLotListManager : BririDex.Shared.Droid.UI.Lists.BaseSpinnerManager<Lot>
	{
		/// <summary>
		/// Text of the placeholder row; it is paired with INVALID_LOT_ID so the placeholder can be
		/// told apart from real lots.
		/// </summary>
		protected const string MASTER_BLANK_SELECTION = " <Lot> ";

		public const int INVALID_LOT_ID = 0;

		protected bool m_bIncludeBlank = false;

		public RangerLotListManager(Android.Support.V4.App.FragmentActivity oActivity, Android.Widget.Spinner oMainSpinner, bool bIncludeBlank)
			: base(oActivity,oMainSpinner)
		{

			Logger.Trace ("[RangerLotListManager:LotListManager]");

			m_bIncludeBlank = bIncludeBlank;
		}

		public override async Task<bool> Populate(Lot oMatch)
		{
			bool bSuccess = false;

			Logger.Trace ("[RangerLotListManager:Populate]");

			if (Data == null) {

				var oConfigurationModel = new QuameFen.Shared.Core.Models.LotManager.ConfigurationModel ();
				List<Lot> oContainers = null;

				// This starter list is handed to GetLots; when the blank is not wanted, null is
				// passed instead.
				if (m_bIncludeBlank) {
					oContainers = new List<Lot> ();
					oContainers.Add (new Lot () {
						Description = MASTER_BLANK_SELECTION, ID = INVALID_LOT_ID
					});
				}

				Data = await oConfigurationModel.GetLots (oContainers);

				Logger.Trace ("[RangerLotListManager:Populate] m_oMasterDataList.Count=" + Data.Count);

				int iSelected = 0;

				if (oMatch != null) {

					// Lots are matched by ID, not by reference; with no match FindIndex gives -1
					// and the first row stays selected.
					int iMatch = Data.FindIndex(lot => lot.ID == oMatch.ID);

					Logger.Trace ("[RangerLotListManager:Populate] iMatch=" + iMatch);

					if (iMatch >= 0) {
						iSelected = iMatch;
					} 
				}

				Activity.RunOnUiThread (() => {

					Logger.Trace ("[RangerLotListManager:Populate] Upadate the UI");

					var oAdapter = new LotAdapter() {
						AdapterData = Data, 
						AdapterContext = Activity
					};

					Spinner.Adapter = oAdapter;

					// Index 0 is left to the spinner's default, so a match on the first row, such
					// as the blank entry, needs no SetSelection call.
					if (iSelected > 0) {
						Spinner.SetSelection (iSelected);
					}
				});

				bSuccess = true;
			}

			Logger.Trace ("[RangerLotListManager:Populate] Done");

			return bSuccess;
		}

		protected class LotAdapter : BririDex.Shared.Droid.UI.Lists.BaseListCollectionAdapter<Lot>
		{
			public LotAdapter ()
			{
			}

			public override int GetItemViewType (int position)
			{
				return global::Shared.Droid.Resource.Layout.ranger_shared_spinner_item;
			}

			public override View PopulateView (int iPosition, View oView, ViewGroup parent)
			{
				Logger.Trace ("[RangerLotListManager:LotAdapter:PopulateView] m_oItems[iPosition]=" + StringUtilities.ForceString(this[iPosition]));

				var oTextView = oView.FindViewById<TextView> (global::Shared.Droid.Resource.Id.shared_spinner_item_text);

				if (oTextView != null) {
					// A null entry at this position is shown as empty text rather than its
					// description.
					oTextView.Text = this [iPosition] != null ? StringUtilities.ForceString (this [iPosition].Description) : string.Empty;
				}

				return oView;
			}
		}
	}

}
