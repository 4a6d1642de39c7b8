/*
 * Acts as a map cluster-item click listener that remembers the most recently tapped item of type
 * BaseClusterItem<T> in Selected. Returning false tells the clustering library the click was not
 * consumed, so the map still runs its default marker handling.
 */
using System;

using Com.Google.Maps.Android.Clustering;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Droid.UI.Common.Map
{
    public class BaseClusterItemClickListener<T> : Java.Lang.Object, ClusterManager.IOnClusterItemClickListener
    {
        public BaseClusterItemClickListener()
        {
            Logger.Trace("[BaseClusterItemClickListener:BaseClusterItemClickListener]");
        }

        public BaseClusterItem<T> Selected { get; protected set; }

        public bool OnClusterItemClick(Java.Lang.Object oBaseClusterItem)
        {
            Logger.Trace("[BaseClusterItemClickListener:OnClusterItemClick] oBaseClusterItem=" + oBaseClusterItem.GetProperties());

            // Items of any other type leave Selected unchanged, so it keeps the last matching
            // item.
            if (oBaseClusterItem is BaseClusterItem<T>)
            {
                Logger.Trace("[BaseClusterItemClickListener:OnClusterItemClick] Save");
                Selected = oBaseClusterItem as BaseClusterItem<T>;
            }

            // Always false, so the tap is recorded but never consumed.
            return false;
        }
    }
}
