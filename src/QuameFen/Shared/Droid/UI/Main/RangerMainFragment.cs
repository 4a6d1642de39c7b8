/*
 * Supplies the main screen fragment, which only inflates its layout, together with a list item
 * type and an adapter. The adapter binds each item's image and two text lines into a row view, and
 * any part not found in the row layout is skipped.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.App;

using BririDex.Shared.Core.Diagnostics;

using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.Main
{
	public class RangerMainFragment : BririDex.Shared.Droid.UI.BaseFragment
	{
		public RangerMainFragment ()
		{
		}

		public override Android.Views.View UfPrepareForm (Android.Views.LayoutInflater oInflater, Android.Views.ViewGroup oContainer, Android.OS.Bundle oBundle)
		{
			Logger.Trace ("[RangerMainFragment:UfPrepareForm]");
			// Passing false leaves the view detached from the container; the fragment host
			// attaches the returned view itself.
			var oView = oInflater.Inflate(global::Shared.Droid.Resource.Layout.ranger_main_fragment, oContainer, false);

			return oView;
		}

		public class MainListItem
		{
			public int Id { get; set; }

			public int ImageId1 { get; set; }

			public string Line1  { get; set; }

			public string Line2 { get; set; }

			public override string ToString ()
			{
				// Lists the item's properties as text, which the adapter's trace logging prints.
				return BririDex.Shared.Core.Utilities.StringUtilities.GetProperties (this);
			}
		}

		public class MainListAdapter : BririDex.Shared.Droid.UI.Lists.BaseListCollectionAdapter<MainListItem>
		{
			public MainListAdapter ()
			{
			}

			/// <summary>
			/// The row layout resource ID doubles as the view type, so every row reports the same
			/// type.
			/// </summary>
			public override int GetItemViewType (int position)
			{
				return global::Shared.Droid.Resource.Layout.ranger_main_fragment_list_listitem;
			}

			public override View PopulateView (int iPosition, View oView, ViewGroup parent)
			{
				Logger.Trace ("[RangerMainFragment:MainListAdapter:PopulateView] iPosition=" + iPosition);

				var oItem = this [iPosition];

				// A null item leaves the row view exactly as it was passed in.
				if (oItem != null) {						

					Logger.Trace ("[RangerMainFragment:MainListAdapter:PopulateView] oItem=" + oItem);

					var oImage = oView.FindViewById<ImageView> (global::Shared.Droid.Resource.Id.main_fragment_item_listitem_image1);

					if (oImage != null) {
						oImage.SetImageResource (oItem.ImageId1);
					}

					var oLine1 = oView.FindViewById<TextView> (global::Shared.Droid.Resource.Id.main_fragment_item_listitem_text_line1);

					if (oLine1 != null) {
						// ForceString is applied to each line before it is shown.
						oLine1.Text = BririDex.Shared.Core.Utilities.StringUtilities.ForceString (oItem.Line1);
					}

					var oLine2 = oView.FindViewById<TextView> (global::Shared.Droid.Resource.Id.main_fragment_item_listitem_text_line2);

					if (oLine2 != null) {
						oLine2.Text = BririDex.Shared.Core.Utilities.StringUtilities.ForceString (oItem.Line2);
					}
				}

				Logger.Trace ("[RangerMainFragment:MainListAdapter:PopulateView] Done");
				return oView;
			}
		}
	}
}
