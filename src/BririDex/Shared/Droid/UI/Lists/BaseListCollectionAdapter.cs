/*
 * Shows a List<T> in an Android list, one item per row as its ForceString text in the platform's
 * one-line row layout. Count and the indexer allow a null list or an index past the end. GetView
 * reuses the recycled row or inflates a new one through AdapterContext, which must be set before
 * rows are drawn, then hands it to the overridable PopulateView.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Droid.UI.Lists
{
	public class BaseListCollectionAdapter<T> : BaseAdapter<T>
	{
		public List<T> AdapterData { get; set; }
		public Android.Support.V4.App.FragmentActivity AdapterContext { get; set; }

		public BaseListCollectionAdapter()
		{
			Logger.Trace("[BaseListCollectionAdapter:BaseListCollectionAdapter]");
		}

		public override long GetItemId(int iPosition)
		{
			return iPosition;
		}

		public override int ViewTypeCount
		{
			get
			{
				return 1;
			}
		}

		public override int GetItemViewType(int position)
		{
			// The layout resource id also serves as the view type, and GetView inflates it
			// directly; ViewTypeCount reports one type.
			return Android.Resource.Layout.SimpleListItem1;
		}

		public override T this[int iPosition]
		{
			get
			{
				if (AdapterData != null && AdapterData.Count > iPosition)
				{
					return AdapterData[iPosition];

				}
				else
				{
					// With null data or an index past the end, this returns default(T), for
					// example null when T is a reference type.
					return default(T);
				}
			}
		}

		public override int Count
		{
			get
			{
				if (AdapterData != null)
				{
					return AdapterData.Count;
				}
				else
				{
					return 0;
				}
			}
		}
		public override View GetView(int iPosition, View convertView, ViewGroup parent)
		{
			Logger.Trace("[BaseListCollectionAdapter:GetView]");

			View oView = convertView;

			if (oView == null)
			{
				oView = AdapterContext.LayoutInflater.Inflate(GetItemViewType(iPosition), null);
			}

			return PopulateView(iPosition, oView, parent);
		}


		public virtual View PopulateView(int iPosition, View oView, ViewGroup parent)
		{
			Logger.Trace("[BaseListCollectionAdapter:PopulateView] m_oItems[iPosition]=" + StringUtilities.ForceString(this[iPosition]));

			// Looks for the platform's text1 view; a row without one is returned unchanged.
			TextView textView = oView.FindViewById<TextView>(Android.Resource.Id.Text1);

			if (textView != null)
			{
				textView.Text = StringUtilities.ForceString(this[iPosition]);
			}

			Logger.Trace("[BaseListCollectionAdapter:PopulateView] Done");

			return oView;
		}
	}
}
