/*
 * Reports the device position to a web service while a session is logged in, either when the
 * device has moved far enough or when a timer runs out. A Login message starts the geolocation
 * manager, attaches the position handler and starts the timer with an immediate push; a Logout
 * message undoes all three. Each position event stores LastPosition, sets the baseline once,
 * pushes if the distance from the baseline has reached DistanceThreshold, then runs the geofence
 * checks. Every push moves the baseline to the pushed position and restarts the timer, so the
 * distance and time triggers share one reference point. A push sends the position with the stored
 * session ID and records an app event with the outcome.
 */
using System;
using System.Threading.Tasks;
using System.Timers;

using TinyIoC;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Messenger;
using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Geolocation.Geofencing;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.General.AppSessionService.HandleGPS;

namespace QuameFen.Shared.Core.Models.Geolocation
{
    public class GeolocationBackgroundModel : RangerBackgroundModel
    {
        /// <summary>
        /// One monitor per instance, shared by SetGeofence and the position handler, so geofences
        /// set here are the ones checked on each position event.
        /// </summary>
        protected GeofenceMonitor GeofenceMonitor = new GeofenceMonitor();

        protected const int DEFAULT_DISTANCE_THRESHOLD = 1609; //meters =~ 1 mile
        protected const int DEFAULT_TIME_THRESHOLD = 120; //seconds (2 mins)
        /// <summary>
        /// Distance in meters; 0 means the distance trigger is off.
        /// </summary>
        protected int m_iDistanceThreshold;
        protected TimeSpan m_oTimeThreahold;

        /// <summary>
        /// Thresholds are assigned before the timer exists, so the TimeThreshold setter's
        /// ResetPeriodicTimer call does nothing here; the timer is then created with the 120 s
        /// default as its interval (120000 ms).
        /// </summary>
        public GeolocationBackgroundModel():
            base()
        {
            Logger.Trace("[GeolocationBackgroundModel:GeolocationBackgroundModel]");

            DistanceThreshold = DEFAULT_DISTANCE_THRESHOLD;
            TimeThreshold = TimeSpan.FromSeconds(DEFAULT_TIME_THRESHOLD);

            InitiailizePeriodicTimer();
        }

        /// <summary>
        /// Null until the first event with a non-null position; events without one leave the
        /// previous value in place.
        /// </summary>
        public IGeolocationPosition LastPosition { get; protected set; }

        public int DistanceThreshold
        {
            get { return m_iDistanceThreshold; }
            set
            {
                // Anything under 100 is treated as off, negatives included, e.g. 50 becomes 0
                // while 100 is kept.
                if (value < 100) //at least 100 meters = ~ 1/16 mile
                {
                    value = 0; //disables periodic update
                }
                m_iDistanceThreshold = value;
            }
        }

        public TimeSpan TimeThreshold
        {
            get { return m_oTimeThreahold; }
            set
            {
                // Below 10 s the threshold becomes 0, e.g. 5 s is stored as 0. ResetPeriodicTimer
                // then stops a running timer and StartPeriodicTimer refuses to restart it, so the
                // periodic push stays off until a threshold of 10 s or more is set.
                if (value.TotalSeconds < 10) //at least 10 seconds
                {
                    value = TimeSpan.FromSeconds(0); //disables periodic update
                }
                m_oTimeThreahold = value;

                //Reset the Periodic Timer with the new Interval. (If running.)
                ResetPeriodicTimer();
            }
        }

        #region Messenger

        /// <summary>
        /// Registers two handlers on the same message type, told apart by the filter on
        /// SessionEvent. There is no failure path, so this always returns true.
        /// </summary>
        protected override bool SubscribeToMessengerEvents()
        {
            bool bSuccess = false;
            BaseMessage.Subscribe<SessionEventMessage>(async (d) => 
            {
                Logger.Trace("[GeolocationBackgroundModel:SubscribeToMessengerEvents] Session Login Received!");
                await StartGeolocation();
            }, (f) =>
            {
                return (f.SessionEvent == SessionEvent.Login);
            });

            BaseMessage.Subscribe<SessionEventMessage>(async (d) => 
            {
                Logger.Trace("[GeolocationBackgroundModel:SubscribeToMessengerEvents] Session Logout Received!");
                await StopGeolocation();
            }, (f) => 
            {
                return (f.SessionEvent == SessionEvent.Logout);
            });

            bSuccess = true;
           
            Logger.Trace("[GeolocationBackgroundModel:SubscribeToMessengerEvents] bSuccess=" + bSuccess);
            return bSuccess;
        }

        #endregion

        /// <summary>
        /// Only the first available position becomes the baseline; after that it moves only through
        /// ResetBaseline.
        /// </summary>
        protected void CheckBaselineInitialized()
        {
            if (BaselinePosition == null && LastPosition != null)
            {
                BaselinePosition = LastPosition;
                Logger.Trace("[GeolocationBackgroundModel:CheckBaselineInitialized] INITIALIZED");
            }
        }

        /// <summary>
        /// Copies LastPosition even when it is null, and restarts the timer so the next periodic
        /// push is a full interval away. Always returns true.
        /// </summary>
        protected bool ResetBaseline()
        {
            bool bSuccess = false;
            Logger.Trace("[GeolocationBackgroundModel:ResetBaseline]");

            BaselinePosition = LastPosition;
            ResetPeriodicTimer(); //reset time as well

            bSuccess = true;

            return bSuccess;
        }

        #region Geolocation Events

        /// <summary>
        /// Reference point for the distance trigger: set on the first fix and on every push.
        /// </summary>
        protected IGeolocationPosition BaselinePosition { get; set; }

        /// <summary>
        /// Runs on each position update from the manager. Example with the 1609 m default: a fix
        /// 1700 m from the baseline triggers a push, which moves the baseline to this fix and
        /// restarts the timer. A fix 800 m away only updates LastPosition. Geofences are checked in
        /// both cases.
        /// </summary>
        protected async void GeolocationManager_PositionChanged(object sender, GeolocationPositionChangedEventArgs e)
        {
            if ((e != null) && (e.Position != null))
            {
                LastPosition = e.Position;
            }
            CheckBaselineInitialized();

            if (ExceedsDistanceThreshold())
            {
                await PushPosition();
            }

            await GeofenceMonitor.CheckGeofences(e.Position);
        }

        /// <summary>
        /// Removing a handler that was never added leaves the event unchanged, so this is harmless
        /// before the first registration. Resolution or removal failures are logged and give false.
        /// </summary>
        protected bool UnregisterWithGeolocationManager()
        {
            bool bSuccess = false;
            Logger.Trace("[GeolocationBackgroundModel:UnregisterWithGeolocationManager]");
            try
            {
                var oGeolocationManager = TinyIoCContainer.Current.Resolve<IGeolocationManager>();
                if (oGeolocationManager != null)
                {
                    oGeolocationManager.PositionChanged -= GeolocationManager_PositionChanged;
                    bSuccess = true;
                }
            }
            catch (Exception ex) { Logger.Trace("[GeolocationBackgroundModel:RegisterWithGeolocationManager] EXCEPTION E=" + ex); }

            Logger.Trace("[GeolocationBackgroundModel:UnregisterWithGeolocationManager] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Detaching first keeps the handler attached at most once, so a second Login without a
        /// Logout does not process each position twice.
        /// </summary>
        protected bool RegisterWithGeolocationManager()
        {
            bool bSuccess = false;
            Logger.Trace("[GeolocationBackgroundModel:RegisterWithGeolocationManager]");

            UnregisterWithGeolocationManager();

            try
            {
                var oGeolocationManager = TinyIoCContainer.Current.Resolve<IGeolocationManager>();
                if (oGeolocationManager != null)
                {
                    oGeolocationManager.PositionChanged += GeolocationManager_PositionChanged;
                    bSuccess = true;
                }
            }
            catch (Exception ex) { Logger.Trace("[GeolocationBackgroundModel:RegisterWithGeolocationManager] EXCEPTION E=" + ex); }

            Logger.Trace("[GeolocationBackgroundModel:RegisterWithGeolocationManager] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Starts listening, then attaches the handler, then starts the timer. The immediate push
        /// sends whatever LastPosition holds, which is null before the first fix and is recorded as
        /// "No Fix". Nothing here is awaited, so the method completes synchronously.
        /// </summary>
        protected async Task StartGeolocation()
        {
            Logger.Trace("[GeolocationBackgroundModel:StartGeolocation]");
            StartGeolocationManagerListening();
            RegisterWithGeolocationManager();

            //Force immediate transmission
            StartPeriodicTimer(true);
        }

        /// <summary>
        /// Undoes StartGeolocation. LastPosition and the baseline are kept, so after the next Login
        /// the distance check still measures from the old baseline.
        /// </summary>
        protected async Task StopGeolocation()
        {
            Logger.Trace("[GeolocationBackgroundModel:StopGeolocation]");
            StopGeolocationManagerListening();
            UnregisterWithGeolocationManager();

            StopPeriodicTimer();
        }

        /// <summary>
        /// The manager is resolved from the TinyIoC container on every call. A resolution failure
        /// is logged and returns false instead of propagating.
        /// </summary>
        protected bool StartGeolocationManagerListening()
        {
            bool bSuccess = false;
            Logger.Trace("[GeolocationBackgroundModel:StartGeolocationManagerListening]");
            try
            {
                var oGeolocationManager = TinyIoCContainer.Current.Resolve<IGeolocationManager>();
                if (oGeolocationManager != null)
                {
                    Logger.Trace("[GeolocationBackgroundModel:StartGeolocationManagerListening] Start Now");
                    oGeolocationManager.StartListening();
                    bSuccess = true;
                }
            }
            catch (Exception ex) { Logger.Trace("[GeolocationBackgroundModel:StartGeolocationManagerListening] EXCEPTION E=" + ex); }

            Logger.Trace("[GeolocationBackgroundModel:StartGeolocationManagerListening] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Mirrors StartGeolocationManagerListening for stopping; returns false when the manager
        /// cannot be resolved or StopListening throws.
        /// </summary>
        protected bool StopGeolocationManagerListening()
        {
            bool bSuccess = false;
            Logger.Trace("[GeolocationBackgroundModel:StopGeolocationManagerListening]");
            try
            {
                var oGeolocationManager = TinyIoCContainer.Current.Resolve<IGeolocationManager>();
                if (oGeolocationManager != null)
                {
                    Logger.Trace("[GeolocationBackgroundModel:StopGeolocationManagerListening] Stop Now");
                    oGeolocationManager.StopListening();
                    bSuccess = true;
                }
            }
            catch (Exception ex) { Logger.Trace("[GeolocationBackgroundModel:StopGeolocationManagerListening] EXCEPTION E=" + ex); }

            Logger.Trace("[GeolocationBackgroundModel:StopGeolocationManagerListening] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Returns false when the threshold is 0 or either position is missing. The comparison is
        /// inclusive: with a threshold of 1609, a distance of exactly 1609.0 m counts as exceeded.
        /// </summary>
        protected bool ExceedsDistanceThreshold()
        {
            bool bExceeds = false;

            if (DistanceThreshold > 0) //threshold enabled
            {
                if ((LastPosition != null) && (BaselinePosition != null))
                {
                    double dDistance = LastPosition.DistanceTo(BaselinePosition, UnitOfLength.Meters);
                    Logger.Trace("[GeolocationBackgroundModel:ExceedsDistanceThreshold] Distance=" + dDistance);
                    if (dDistance >= DistanceThreshold)
                    {
                        bExceeds = true;
                    }
                }
                else
                {
                    Logger.Trace("[GeolocationBackgroundModel:ExceedsDistanceThreshold] Need Last and Baseline");
                }
            }
            else
            {
                Logger.Trace("[GeolocationBackgroundModel:ExceedsDistanceThreshold] Distance threshold disabled");
            }

            Logger.Trace("[GeolocationBackgroundModel:ExceedsDistanceThreshold] bExceeds=" + bExceeds);
            return bExceeds;
        }

        #endregion

        #region Timer
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so timer pushes can run
        /// alongside pushes started by position events.
        /// </summary>
        protected Timer PeriodicTimer { get; set; }

        /// <summary>
        /// The event args are not read, which lets StartPeriodicTimer call this directly with null.
        /// Being async void, a caller returns before the push finishes.
        /// </summary>
        protected async void PeriodicTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.Trace("[GeolocationBackgroundModel:PeriodicTimer_Elapsed] Now=" + DateTime.Now);
            await PushPosition();
        }

        /// <summary>
        /// Detaches and disposes any existing timer before creating a new one, so the handler is
        /// never attached to two timers. With AutoReset true the timer keeps firing every interval
        /// until stopped.
        /// </summary>
        protected bool InitiailizePeriodicTimer()
        {
            bool bSuccess = false;

            Logger.Trace("[GeolocationBackgroundModel:InitiailizePeriodicTimer]");
            if ((PeriodicTimer != null))
            {
                PeriodicTimer.Elapsed -= PeriodicTimer_Elapsed;
                PeriodicTimer.Stop();
                PeriodicTimer.Dispose();
                PeriodicTimer = null;
            }
            PeriodicTimer = new Timer();
            PeriodicTimer.Interval = TimeThreshold.TotalMilliseconds; //preset Elapsed Time
            PeriodicTimer.Elapsed += PeriodicTimer_Elapsed;
            PeriodicTimer.AutoReset = true;

            bSuccess = true;

            return bSuccess;
        }

        /// <summary>
        /// Returns false when no timer exists yet, as during construction. Stopping and restarting
        /// also restarts the countdown from a full interval.
        /// </summary>
        protected bool ResetPeriodicTimer()
        {
            bool bSuccess = false;

            //Useful when changing Interval (TotalMilliseconds) on the fly
            Logger.Trace("[GeolocationBackgroundModel:ResetPeriodicTimer]");
            if ((PeriodicTimer != null))
            {
                // Stops and then starts again only if it was running before. The restart goes
                // through StartPeriodicTimer and still respects a 0 threshold.
                bool bWasRunning = StopPeriodicTimer();

                // A System.Timers.Timer interval must be greater than zero, so a 0 threshold keeps
                // the old interval and relies on StartPeriodicTimer to keep the timer stopped.
                if (TimeThreshold.TotalMilliseconds > 0)
                {
                    PeriodicTimer.Interval = TimeThreshold.TotalMilliseconds; //preset Elapsed Time
                }

                if (bWasRunning)
                {
                    StartPeriodicTimer(false);
                }

                bSuccess = true;
            }
            Logger.Trace("[GeolocationBackgroundModel:ResetPeriodicTimer] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Returns true only when this call actually starts the timer. If it is already running or
        /// the threshold is 0, nothing happens and the immediate push is skipped too, e.g. on a
        /// repeated Login.
        /// </summary>
        protected bool StartPeriodicTimer(bool bFireImmediately = false)
        {
            bool bSuccess = false;
            Logger.Trace("[GeolocationBackgroundModel:StartPeriodicTimer] bFireImmediately=" + bFireImmediately);

            if (!PeriodicTimer.Enabled)
            {
                if (TimeThreshold.TotalSeconds > 0) //Periodic update enabled
                {
                    PeriodicTimer.Start();
                    bSuccess = true;

                    if (bFireImmediately)
                    {
                        // The push is started before this method returns but is not awaited.
                        PeriodicTimer_Elapsed(PeriodicTimer, null); //force to fire - may be useful on Active Session
                    }
                }
            } 
            Logger.Trace("[GeolocationBackgroundModel:StartPeriodicTimer] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Returns whether the timer was running; ResetPeriodicTimer uses this to decide whether to
        /// restart it.
        /// </summary>
        protected bool StopPeriodicTimer()
        {
            bool bSuccess = false;

            Logger.Trace("[GeolocationBackgroundModel:StopPeriodicTimer]");
            if (PeriodicTimer.Enabled)
            {
                PeriodicTimer.Stop();
                bSuccess = true;
            }
            Logger.Trace("[GeolocationBackgroundModel:StopPeriodicTimer] bSuccess=" + bSuccess);
            return bSuccess;
        }
        #endregion

        #region Actions on Trigger

        /// <summary>
        /// Resetting first means the next distance check measures from the pushed position. The
        /// timer restarts too: with a 120 s interval, a distance push 60 s into the interval moves
        /// the next timer push to 180 s instead of 120 s.
        /// </summary>
        protected async Task PushPosition()
        {
            Logger.Trace("[GeolocationBackgroundModel:PushPosition] Now=" + DateTime.Now);

            //Reset baseline - to make sure it is in sync with periodic pushed values.
            ResetBaseline();

            //Send
            await SendPosition(LastPosition);
        }

        /// <summary>
        /// The result counts as success only when a result came back and its Success flag is set.
        /// The app event is recorded whether or not the send succeeded.
        /// </summary>
        protected async Task<bool> SendPosition(IGeolocationPosition oPosition)
        {
            bool bSuccess = false;

            Logger.Trace("[GeolocationBackgroundModel:SendPosition] oPosition=" + oPosition.ForceString("NULL!!"));

            var oResult = await ExecuteHandleGPSService(oPosition);
            if (oResult != null)
            {
                bSuccess = oResult.Success;
            }

            Logger.Trace("[GeolocationBackgroundModel:SendPosition] Record AppEvent");
            var oAppEventText = new System.Text.StringBuilder();
            oAppEventText.Append("Success=").Append(bSuccess);
            if (oPosition != null)
            {
                // "##.#####" keeps up to five decimals, e.g. 37.774929 becomes "37.77493". The
                // timestamp is converted to local time and written as weekday, month, day and
                // 12-hour clock time.
                oAppEventText.Append(", Pos=").Append(oPosition.Latitude.ToString("##.#####"));
                oAppEventText.Append(",").Append(oPosition.Longitude.ToString("##.#####"));
                oAppEventText.Append(", Time=").Append(oPosition.Timestamp.ToLocalTime().ToString("ddd, MMM d @ h:mm:ss tt"));
            }
            else
            {
                oAppEventText.Append(", Pos=No Fix");
            }
            var oAppEventModel = new AppEventModel();
            await oAppEventModel.Add("Location Update", oAppEventText.ToString(), 
                QuameFen.Shared.Core.Database.Common.AppEvents.AppEventCategoryType.Location,
                QuameFen.Shared.Core.Database.Common.AppEvents.AppEventPriorityType.Informative);

            return bSuccess;
        }

        /// <summary>
        /// Reads the session ID from configuration on every send, so a changed ID is picked up by
        /// the next push.
        /// </summary>
        protected async Task<ExecuteResult<WebServices.General.AppSessionService.HandleGPS.HandleGPSResponsePayload>> ExecuteHandleGPSService(IGeolocationPosition oPosition)
        {
            Logger.Trace("[GeolocationBackgroundModel:ExecuteHandleGPSService:2]");

            long lSessionId = await GetConfigurationValue<long>("SessionID");

            var oResult = await ExecuteHandleGPSService(lSessionId, oPosition);

            return oResult;
        }

        /// <summary>
        /// Success is set only inside the callback passed to the invoker. If the invoke throws, the
        /// exception is logged and the result object created at the top is returned unchanged.
        /// </summary>
        protected async Task<ExecuteResult<WebServices.General.AppSessionService.HandleGPS.HandleGPSResponsePayload>> ExecuteHandleGPSService(long lSessionId, IGeolocationPosition oPosition)
        {
            var oResult = new ExecuteResult<QuameFen.Shared.Core.WebServices.General.AppSessionService.HandleGPS.HandleGPSResponsePayload>();

            Logger.Trace("[GeolocationBackgroundModel:ExecuteHandleGPSService] lSessionId=" + lSessionId);
            var oRequestPayload = new WebServices.General.AppSessionService.HandleGPS.HandleGPSRequestPayload(oPosition);
            oRequestPayload.SessionID = lSessionId;

            var oServiceInvoker = new ServiceInvoker();
            try
            {
                oResult = await oServiceInvoker.InvokeWebServiceMethod<
                    WebServices.General.AppSessionService.HandleGPS.HandleGPSRequest,
                    WebServices.General.AppSessionService.HandleGPS.HandleGPSRequestPayload,
                    WebServices.General.AppSessionService.HandleGPS.HandleGPSResponse,
                    WebServices.General.AppSessionService.HandleGPS.HandleGPSResponsePayload,
                    WebServices.General.AppSessionService.HandleGPS.HandleGPSService,
                    QuameFen.Shared.Core.WebServices.General.AppSessionService.HandleGPS.HandleGPSResponsePayload>
                    (oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
                    {
                        Logger.Trace("[GeolocationBackgroundModel:ExecuteHandleGPSService] Success.");
                        oExecuteResult.Success = true;
                    });

                Logger.Trace("[GeolocationBackgroundModel:ExecuteHandleGPSService] Invoke complete.");
            }
            catch (Exception ex)
            {
                Logger.Trace("[GeolocationBackgroundModel:ExecuteHandleGPSService] EXEPTION E=" + ex);
            }

            Logger.Trace("[GeolocationBackgroundModel:ExecuteHandleGPSService] oResult=" + oResult);
            return oResult;
        }

        #endregion

        #region Geofencing

        /// <summary>
        /// Hands the geofence to the shared monitor, which is checked against each later position
        /// event. The monitor's result is not passed back to the caller.
        /// </summary>
        public async Task SetGeofence(IGeofence oGeofence)
        {
            Logger.Trace("[GeolocationBackgroundModel:SetGeofence]");

            bool bSet = await GeofenceMonitor.Set(oGeofence);
        }

        #endregion
    }
}
