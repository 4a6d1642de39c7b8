/*
 * Opens maps and turn-by-turn navigation through the IPlatformMap registered in the TinyIoC
 * container. Each method resolves the service per call and passes its arguments through unchanged,
 * with no parsing or validation. It turns a null service or any exception into a false result that
 * is only traced.
 */
using BririDex.Shared.Core.Diagnostics;
using TinyIoC;
using BririDex.Shared.Core.Environment;

namespace BririDex.Shared.Core.DeviceServices
{
    public class MapManager
    {
        #region Constructors

        public MapManager()
        {
            Logger.Trace("[MapManager:MapManager]");
        }


        #endregion


        #region Utilities

        /// <summary>
        /// Coordinates arrive as strings and reach the platform unparsed; virtual, so a subclass
        /// can route map requests elsewhere.
        /// </summary>
        public virtual bool ShowMap(string sLatitude, string sLongitude)
        {
            bool bSuccess = false;

            try
            {
                IPlatformMap oMap = TinyIoCContainer.Current.Resolve<IPlatformMap>();
                if (oMap != null)
                {
                    bSuccess = oMap.ShowMap(sLatitude, sLongitude);
                }
            }
            catch (System.Exception oException)
            {
                Logger.Trace("[MapManager:ShowMap:1] EXCEPTION E=" + oException.ToString());
            }
            Logger.Trace("[MapManager:ShowMap:1] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// Address form of ShowMap; the four parts are forwarded separately for the platform
        /// service to combine.
        /// </summary>
        public virtual bool ShowMap(string sStreet, string sCity, string sState, string sZIP)
        {
            bool bSuccess = false;

            try
            {
                IPlatformMap oMap = TinyIoCContainer.Current.Resolve<IPlatformMap>();
                if (oMap != null)
                {
                    bSuccess = oMap.ShowMap(sStreet, sCity, sState, sZIP);
                }
            }
            catch (System.Exception oException)
            {
                Logger.Trace("[MapManager:ShowMap:2] EXCEPTION E=" + oException.ToString());
            }
            Logger.Trace("[MapManager:ShowMap:2] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// Unlike ShowMap this overload is not virtual, so a subclass cannot override it, only hide
        /// it.
        /// </summary>
        public bool ShowNavigation(string sLatitude, string sLongitude)
        {
            bool bSuccess = false;

            try
            {
                IPlatformMap oMap = TinyIoCContainer.Current.Resolve<IPlatformMap>();

                if (oMap != null)
                {
                    bSuccess = oMap.ShowNavigation(sLatitude, sLongitude);
                }
            }
            catch (System.Exception oException)
            {
                Logger.Trace("[MapManager:ShowNavigation:1] EXCEPTION E=" + oException.ToString());
            }
            Logger.Trace("[MapManager:ShowNavigation:1] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// Address form of ShowNavigation; returns false on a missing service, a thrown exception
        /// or a platform failure alike.
        /// </summary>
        public bool ShowNavigation(string sStreet, string sCity, string sState, string sZIP)
        {
            bool bSuccess = false;

            try
            {
                IPlatformMap oMap = TinyIoCContainer.Current.Resolve<IPlatformMap>();
                if (oMap != null)
                {
                    bSuccess = oMap.ShowNavigation(sStreet, sCity, sState, sZIP);
                }
            }
            catch (System.Exception oException)
            {
                Logger.Trace("[MapManager:ShowNavigation:2] EXCEPTION E=" + oException.ToString());
            }
            Logger.Trace("[MapManager:ShowNavigation:2] bSuccess=" + bSuccess);

            return bSuccess;
        }

        #endregion
    }
}
