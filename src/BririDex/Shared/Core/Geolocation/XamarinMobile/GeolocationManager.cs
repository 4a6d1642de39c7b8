/*
 * Wraps a Xamarin.Mobile Geolocator on Android: AndroidSetup creates it once from a Context and
 * hooks its position and error events, after which StartListening and StopListening drive the
 * platform listener. Each position update is wrapped in a new GeolocationPosition, kept as
 * LastPosition and raised again through PositionChanged. A positive timeout arms a one-shot timer
 * whose expiry calls StopListening, so listening ends by itself after that many seconds, while
 * zero keeps listening until stopped. The locator, last position and timer are instance state
 * shared by these methods, and StartListening returns false until AndroidSetup has run with a
 * non-null Context. Two static helpers build a status text for a position and play a short tone.
 */
using System;

using Android.Content;
using Android.Media;

using Xamarin.Geolocation;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Core.Geolocation.XamarinMobile
{
    public class GeolocationManager : IGeolocationManager
    {
        #region Constants

        /// <summary>
        /// As a timeout, zero arms no timer, so listening continues until StopListening is called.
        /// </summary>
        public const int NO_TIMEOUT_INTERVAL = 0;
        /// <summary>
        /// Only this many position updates are logged after each successful StartListening, which
        /// keeps the trace short.
        /// </summary>
        public const int TRACE_FIRST_POSITIONS = 3;

        #endregion

        protected Geolocator m_oGeoLocator;
        protected IGeolocationPosition m_oLastPosition;
        protected System.Timers.Timer m_oTimer;
        /// <summary>
        /// Reset to zero by each successful StartListening and counted up by
        /// HandleXMPositionChanged until it reaches TRACE_FIRST_POSITIONS.
        /// </summary>
        protected int m_iPositionsTracedSinceStartListening;

        //-------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the minimum time for position changed.
        /// </summary>
        /// <value>
        /// The minimum time for position changed.
        /// </value>
        public TimeSpan MinimumTimeForPositionChanged { get; set; } = TimeSpan.FromSeconds(1);

        //-------------------------------------------------------------------------
        public GeolocationManager()
        {
            Logger.Trace("[GeolocationManager:GeolocationManager] Using Xamarin.Mobile");
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Gets the last position.
        /// </summary>
        /// <value>
        /// The last position.
        /// </value>
        public IGeolocationPosition LastPosition
        {
            // Stays null until the first position event arrives, and each later event replaces it
            // with a new object.
            get
            {
                Logger.Trace("[GeolocationManager:LastPosition] m_oLastPosition=" + m_oLastPosition.ForceString());
                return m_oLastPosition;
            }
        }
         
        //-------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the minimum distance for position changed.
        /// </summary>
        /// <value>
        /// The minimum distance for position changed, in meters.
        /// </value>
        public int MinimumDistanceForPositionChanged { get; set; }

        //-------------------------------------------------------------------------
        protected virtual void OnPositionChanged(GeolocationPositionChangedEventArgs e)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the check and the call cannot cause a null invocation.
            EventHandler<GeolocationPositionChangedEventArgs> handler = PositionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        //-------------------------------------------------------------------------
        public event EventHandler<GeolocationPositionChangedEventArgs> PositionChanged;

        //-------------------------------------------------------------------------
        public void AndroidSetup(Context oContext)
        {
            Logger.Trace("[GeolocationManager:AndroidSetup]");

            // The null check makes repeated calls harmless: only the first call with a non-null
            // Context creates and initializes the locator, so the event handlers are attached
            // once.
            if(m_oGeoLocator == null && oContext != null)
            {
                Logger.Trace("[GeolocationManager:AndroidSetup] Initializing");
                m_oGeoLocator = new Xamarin.Geolocation.Geolocator(oContext);
                InitializeGeolocator();
            }
        }

        //-------------------------------------------------------------------------
        protected bool InitializeGeolocator()
        {
            return this.InitializeGeolocator(10);
        }

        //-------------------------------------------------------------------------
        protected bool InitializeGeolocator(int iDesiredAccuracy)
        {
            bool bInitialized = false;

            Logger.Trace("[GeolocationManager:InitializeGeolocator]");

            // Returns false and changes nothing when AndroidSetup has not yet created the locator.
            if (m_oGeoLocator != null)
            {
                m_oGeoLocator.DesiredAccuracy = iDesiredAccuracy;      // 10 is default
                // Each call adds another subscription to both events, so calling this twice on the
                // same locator would deliver every position to HandleXMPositionChanged twice.
                m_oGeoLocator.PositionError += this.HandleXMListeningError;
                m_oGeoLocator.PositionChanged += this.HandleXMPositionChanged;

                bInitialized = true;
            }

            return bInitialized;
        }

        //-------------------------------------------------------------------------
        public bool StartListening()
        {
            return this.StartListening(GeolocationManager.NO_TIMEOUT_INTERVAL);
        }

        //-------------------------------------------------------------------------
        public bool StartListening(int iTimeoutInSeconds)
        {
            bool bStarted = false;

            Logger.Trace("[GeolocationManager:StartListening] iTimeoutInSeconds=" + iTimeoutInSeconds);

            // A negative timeout is treated as a request to stop, and the method then returns
            // false.
            if (iTimeoutInSeconds < 0)
            {
                this.StopListening();
            }
            else if (m_oGeoLocator != null)
            {
                Logger.Trace("[GeolocationManager:StartListening] m_oGeoLocator.IsGeolocationAvailable=" + m_oGeoLocator.IsGeolocationAvailable);
                Logger.Trace("[GeolocationManager:StartListening] m_oGeoLocator.IsGeolocationEnabled=" + m_oGeoLocator.IsGeolocationEnabled);

                // IsGeolocationEnabled is only logged; whether the call succeeds depends on
                // availability alone.
                if (m_oGeoLocator.IsGeolocationAvailable)
                {
                    // Reset even when already listening, so the next TRACE_FIRST_POSITIONS updates
                    // are logged again.
                    m_iPositionsTracedSinceStartListening = 0;
                    // The start is skipped when already listening, so time and distance settings
                    // from the earlier start stay in force.
                    if (m_oGeoLocator.IsListening == false)
                    {
                        m_oGeoLocator.StartListening((int)this.MinimumTimeForPositionChanged.TotalMilliseconds, this.MinimumDistanceForPositionChanged);
                        Logger.Trace("[GeolocationManager:StartListening] Started Listening!");
                    }
                    else
                    {
                        Logger.Trace("[GeolocationManager:StartListening] Already Listening!");
                    }

                    // The timer is re-armed on every call, so calling again while listening
                    // replaces the old timeout; for example, 60 followed by 0 cancels the
                    // automatic stop.
                    this.StartTimer(iTimeoutInSeconds);

                    // Assume success.  We'll get an error event if not.
                    bStarted = true;
                }
                else
                {
                    Logger.Trace("[GeolocationManager:StartListening] Geolocation unavailable");
                }
            }

            Logger.Trace("[GeolocationManager:StartListening] bStarted=" + bStarted);
            return bStarted;                    
        }
                      
        //-------------------------------------------------------------------------
        public void StopListening()
        {
            Logger.Trace("[GeolocationManager:StopListening]");

            // Stopping the timer also disposes it, so no timeout stays armed after an explicit
            // stop; the timeout itself also ends up here through OnTimedEvent.
            this.StopTimer();

            Logger.Trace("[GeolocationManager:StopListening] Null check");
            
            if (m_oGeoLocator != null)
            {
                Logger.Trace("[GeolocationManager:StopListening] IsListening=" + m_oGeoLocator.IsListening);

                if (m_oGeoLocator.IsListening)
                {
                    m_oGeoLocator.StopListening();
                    Logger.Trace("[GeolocationManager:StopListening] Stopped");
                }
            }
            else
            {
                Logger.Trace("[GeolocationManager:StopListening] NULL!");
            }
        }

        //-------------------------------------------------------------------------
        private void HandleXMListeningError(object sender, PositionErrorEventArgs e)
        {
            // Errors are only logged: the listening state, LastPosition and the true already
            // returned by StartListening are left as they are.
            Logger.Trace("[GeolocationManager:HandleXMListeningError] ERROR=" + e.Error.ToString());
        }

        //-------------------------------------------------------------------------
        private void HandleXMPositionChanged(object sender, PositionEventArgs e)
        {            
            // Null events or positions are ignored, leaving LastPosition and subscribers
            // untouched.
            if (e != null && e.Position != null)
            {
                if(m_iPositionsTracedSinceStartListening < GeolocationManager.TRACE_FIRST_POSITIONS)
                {
                    Logger.Trace("[GeolocationManager:HandleXMPositionChanged] e.Position=" + e.Position.Latitude + "," + e.Position.Longitude + "," + e.Position.Timestamp);
                    m_iPositionsTracedSinceStartListening++;
                }
                
                // A new GeolocationPosition is created for each event, so LastPosition is a
                // distinct object from the event's Position and exposes IGeolocationPosition.
                m_oLastPosition = new GeolocationPosition(e.Position);
                // LastPosition is assigned before subscribers run, so a handler reading
                // LastPosition sees the same position it was given.
                this.OnPositionChanged(new GeolocationPositionChangedEventArgs { Position = m_oLastPosition });
            }
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Timeout of zero means infinite timeout.
        /// </summary>
        protected bool StartTimer(int iTimeout)
        {
            bool bStarted = false;

            Logger.Trace("[GeolocationManager:StartTimer] iTimeout=" + iTimeout);
            
            // Any earlier timer is disposed first, so at most one timeout is pending per manager.
            this.StopTimer();

            if(iTimeout > 0)
            {
                // Seconds become milliseconds: a timeout of 30 gives a 30000 ms interval.
                m_oTimer = new System.Timers.Timer(iTimeout * 1000);
                m_oTimer.Elapsed += this.OnTimedEvent;
                // With AutoReset false it fires once, and the resulting StopListening disposes it.
                m_oTimer.AutoReset = false;
                m_oTimer.Start();

                bStarted = true;

                Logger.Trace("[GeolocationManager:StartTimer] Started Now=" + DateTime.Now);
            }

            Logger.Trace("[GeolocationManager:StartTimer] bStarted=" + bStarted);
            return bStarted;
        }

        //-------------------------------------------------------------------------
        protected void StopTimer()
        {
            Logger.Trace("[GeolocationManager:StopTimer]");

            if (m_oTimer != null)
            {
                m_oTimer.Stop();
                m_oTimer.Dispose();
                m_oTimer = null;
            }
        }

        //-------------------------------------------------------------------------
        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the StopListening
            // below runs off the thread that started listening.
            Logger.Trace("[GeolocationManager:OnTimedEvent] Expired=" + e.SignalTime);

            if (m_oGeoLocator != null)
            {
                Logger.Trace("[GeolocationManager:OnTimedEvent] Stop listening");
                this.StopListening();
            }
        }

        //-------------------------------------------------------------------------
        public static string StatusMessage(Position oPosition, int iPositionExpirationTimout)
        {
            // Without a position the result is just this text.
            string sMessage = "Location: NO";
            
            if (oPosition != null)
            {
                // The age is the current UTC time minus the position's timestamp; a timestamp in
                // the future gives a negative age, which never counts as expired.
                TimeSpan oPositionAgeTimeSpan = (DateTimeOffset)DateTime.UtcNow - oPosition.Timestamp;
                bool bExpired = false;
                // NOTE: 0 minutes means no expiration.
                if (iPositionExpirationTimout > 0)
                {
                    // The limit is in minutes: with 5, a position 301 seconds old is expired and
                    // one 300 seconds old is not.
                    bExpired = oPositionAgeTimeSpan.TotalSeconds > (iPositionExpirationTimout * 60);
                }
                if(bExpired)
                    sMessage = "Location: EXPIRED";
                else
                    sMessage = "Location: YES";
                
                // N5 gives five decimal places in the current culture, so 12.3456789 appears as
                // 12.34568.
                sMessage += "\nPos=" + oPosition.Latitude.ToString("N5") + "," + oPosition.Longitude.ToString("N5")
                    + "\nTime=" + oPosition.Timestamp.ToString();               
            }

            Logger.Trace("[GeolocationManager:StatusMessage] sMessage=" + sMessage);            
            return sMessage;
        }

        //-------------------------------------------------------------------------
        public static void PlayBeep()
        {
            Logger.Trace("[GeolocationManager:PlayBeep]");

            try
            {
                // Uses the notification stream at volume 70 on ToneGenerator's 0 to 100 scale.
                ToneGenerator tonegen = new ToneGenerator(Stream.Notification, 70);
                // Released only after the 500 ms tone has had time to play.
                tonegen.StartTone(Tone.Dtmf9, 500);
                // Exceptions raised inside this continuation happen later on another thread and
                // are not caught by the surrounding try.
                System.Threading.Tasks.Task.Delay(500).ContinueWith(t => { tonegen.Release(); tonegen.Dispose(); });
            }
            catch (Exception ex)
            {
                // Failures are only logged, so a failed beep does not propagate to the caller.
                Logger.Trace("[GeolocationManager:PlayBeep] EXCEPTION E=" + ex.ToString());
            }
        }
    }
}
