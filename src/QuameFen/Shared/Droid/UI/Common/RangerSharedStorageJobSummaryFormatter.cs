/*
 * Turns a list of storage job summaries into SimpleAdapter rows and attaches the adapter to a
 * ListView that is found in the activity by resource ID. Each row is a Java-backed dictionary
 * whose five keys line up, in order, with the five view IDs given to the adapter, so a key and the
 * view it fills must be added or removed together. A null item list still yields an adapter with
 * no rows. The result is true only when the ListView is found.
 */
using System;

using Android.Runtime;

using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.Models.Types;
using System.Collections.Generic;
using Android.App;
using Android.Widget;


namespace QuameFen.Shared.Droid.UI.Common
{
	public class RangerSharedStorageJobSummaryFormatter
	{
		/// <summary>
		/// Row keys; their order in the from-array given to SimpleAdapter must match the order of
		/// view IDs in the to-array.
		/// </summary>
		protected const string LIST_ADAPTER_IMAGE = "img";
		protected const string LIST_ADAPTER_TIME = "time"; 
		protected const string LIST_ADAPTER_TEXT_LINE_1 = "txt1";
		protected const string LIST_ADAPTER_TEXT_LINE_2 = "txt2";
		protected const string LIST_ADAPTER_TEXT_LINE_3 = "txt3";

		public RangerSharedStorageJobSummaryFormatter(Android.App.Activity oActivity)
		{
			Logger.Trace ("[SharedStorageJobSummaryFormatter:SharedStorageJobSummaryFormatter]");

			Activity = oActivity;
		}

		/// <summary>
		/// Must be set before PopulateList, which uses it both as the adapter context and to find
		/// the ListView.
		/// </summary>
		public Android.App.Activity Activity { get; set; }

		protected IDictionary<string, object> CreateListItem(int iImageResource, string sTime, string sLine1, string sLine2, string sLine3)
		{					
			// A JavaDictionary is used so the Android SimpleAdapter can read the row as a Java
			// map.
			IDictionary<string, object> oRow = new JavaDictionary<string, object>();

			oRow.Add(LIST_ADAPTER_IMAGE, iImageResource);
			oRow.Add(LIST_ADAPTER_TIME, sTime);
			oRow.Add(LIST_ADAPTER_TEXT_LINE_1, sLine1);
			oRow.Add(LIST_ADAPTER_TEXT_LINE_2, sLine2);
			oRow.Add(LIST_ADAPTER_TEXT_LINE_3, sLine3);

			return oRow;
		}

		public bool PopulateList(List<StorageJobSummary> oItems, int iListViewResourceId)
		{
			bool bSuccess = false;

			using (var oData = new Android.Runtime.JavaList<IDictionary<string, object>>())
			{
				if (oItems != null) {

					foreach (var oItem in oItems) {
							
						// Every row uses the same grey sedan drawable; the format "0" prints no
						// decimals, so 12 elapsed days gives "12 Days".
						oData.Add (CreateListItem (
							global::Shared.Droid.Resource.Drawable.vehicle_sedan_grey, 
							oItem.StorageElapsedDays.ToString("0")+" Days", 
							oItem.GetFormattedDescription (), 
							oItem.GetFormattedDetail (), 
							oItem.GetFormattedLot ()
						));
					}
				}

				Logger.Trace ("[SharedStorageJobSummaryFormatter:PopulateList] oData=" + oData);

				var oAdapter = new SimpleAdapter(Activity, oData, global::Shared.Droid.Resource.Layout.ranger_shared_storagejobsummary_listitem, new String[] {LIST_ADAPTER_IMAGE, LIST_ADAPTER_TIME, LIST_ADAPTER_TEXT_LINE_1, LIST_ADAPTER_TEXT_LINE_2, LIST_ADAPTER_TEXT_LINE_3},
					new int[] { global::Shared.Droid.Resource.Id.shared_storagejobsummary_listitem_image1, global::Shared.Droid.Resource.Id.shared_storagejobsummary_listitem_time,  global::Shared.Droid.Resource.Id.shared_storagejobsummary_listitem_text_line1 , global::Shared.Droid.Resource.Id.shared_storagejobsummary_listitem_text_line2,  global::Shared.Droid.Resource.Id.shared_storagejobsummary_listitem_text_line3 });

				// The list is looked up only after every row is built; when it is missing, false
				// is returned and nothing is attached.
				var oListView = Activity.FindViewById<ListView> (iListViewResourceId);

				if (oListView != null) {

					Logger.Trace ("[SharedStorageJobSummaryFormatter:PopulateList] Set Adapater");
					oListView.Adapter = oAdapter;
					bSuccess = true;

				} else {
					Logger.Trace ("[SharedStorageJobSummaryFormatter:PopulateList] ERROR - List not found!");
				}
			}

			Logger.Trace ("[SharedStorageJobSummaryFormatter:PopulateList] bSuccess=" + bSuccess);

			return bSuccess;
		}
	}
}
