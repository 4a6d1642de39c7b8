/*
 * Bridges map info-window clicks to a C# callback. Only items of type BaseClusterItem<T> are
 * passed to InfoWindowClicked, and clicks on other objects are logged and ignored.
 */
using System;

using Com.Google.Maps.Android.Clustering;

using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Droid.UI.Common.Map
{
    public class BaseClusterItemInfoWindowClickListener<T> : Java.Lang.Object, ClusterManager.IOnClusterItemInfoWindowClickListener
    {
        public BaseClusterItemInfoWindowClickListener()
        {
            Logger.Trace("[BaseClusterItemInfoWindowClickListener:BaseClusterItemInfoWindowClickListener]");
        }

        /// <summary>
        /// The callback is invoked without a null check, so it must be assigned before a matching
        /// info window can be clicked.
        /// </summary>
        public Action<BaseClusterItem<T>> InfoWindowClicked { get; set; }

        /// <summary>
        /// Virtual, so subclasses can replace the type filter and dispatch.
        /// </summary>
        public virtual void OnClusterItemInfoWindowClick(Java.Lang.Object oBaseClusterItem)
        {
            Logger.Trace("[BaseClusterItemInfoWindowClickListener:OnClusterItemInfoWindowClick]");

            if (oBaseClusterItem is BaseClusterItem<T>)
            {
                Logger.Trace("[BaseClusterItemInfoWindowClickListener:OnClusterItemInfoWindowClick] Invoke");
                InfoWindowClicked.Invoke(oBaseClusterItem as BaseClusterItem<T>);
            }
        }
    }
}
