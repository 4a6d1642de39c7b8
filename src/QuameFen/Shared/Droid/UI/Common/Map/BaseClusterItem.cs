using System;

using Android.Gms.Maps.Model;

using Com.Google.Maps.Android.Clustering;

using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Droid.UI.Common.Map
{
    /// <summary>
    /// Wraps any item with a fixed position so the cluster manager can place it; the position can
    /// only be set by the constructor or a subclass.
    /// </summary>
    public class BaseClusterItem<T> : Java.Lang.Object, IClusterItem
    {
        public BaseClusterItem(T oItem, LatLng oPosition) : base()
        {
            Logger.Trace("[BaseClusterItem:BaseClusterItem]");
            this.Item = oItem;
            this.Position = oPosition;
        }   // End of public BaseClusterItem(T oItem, LatLng oPosition)

        /// <summary>
        /// Convenience overload; latitude and longitude are in decimal degrees as LatLng expects.
        /// </summary>
        public BaseClusterItem(T oItem, double dLatitude, double dLongitude) : this(oItem, new LatLng(dLatitude, dLongitude))
        { 
        }   // End of public BaseClusterItem(T oItem, double dLatitude, double dLongitude)

        public T Item { get; set; }
        public LatLng Position { get; protected set; }
    }   // End of public class BaseClusterItem
}   // End of namespace
