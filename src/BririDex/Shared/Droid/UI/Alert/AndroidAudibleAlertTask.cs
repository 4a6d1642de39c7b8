/*
 * Plays an Android alert that matches the device's ringer mode. PlayNotification reads the ringer
 * mode from AudioManager, then calls Vibrate for vibrate or normal mode and Audible for normal
 * mode. Vibrate and Audible override members of BaseAudibleAlertTask and fetch their system
 * services from Application.Context on every call. Each method catches and logs any exception
 * instead of throwing it. Sound playback keeps running after Audible returns, and the MediaPlayer
 * releases itself when it completes.
 */
using System;
using Android.Content;
using Android.Media;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.Diagnostics;
using Android.App;

namespace BririDex.Shared.Droid.UI.Alert
{
    public class AndroidAudibleAlertTask : BaseAudibleAlertTask
    {
        #region << Constructors >>

        public AndroidAudibleAlertTask() : base(15)
        {
            // Log message
            Logger.Trace("[AndroidAudibleAlertTask:AndroidAudibleAlertTask]");

            // Default to 15 sec interval
        }

        /// <summary>
        /// Differs from the parameterless constructor only in passing the caller's interval to the
        /// base constructor instead of 15.
        /// </summary>
        public AndroidAudibleAlertTask(int iInterval) : base(iInterval)
        {
            // Log message
            Logger.Trace("[AndroidAudibleAlertTask:AndroidAudibleAlertTask]");
        }

        #endregion

        #region << Execution Methods >>

        protected override bool PlayNotification()
        {
            // Default to return failure
            bool bSuccess = false;

            try
            {
                // Every switch case assigns both flags, so these initial values are overwritten
                // whenever the switch runs.
                Boolean bSound = false;
                Boolean bVibrate = false;

                AudioManager audioManager = (AudioManager)Application.Context.GetSystemService(Context.AudioService);
                // For example, Vibrate mode yields bVibrate=true and bSound=false, so the phone
                // vibrates for one second and plays no sound.
                switch (audioManager.RingerMode)
                {
                    case RingerMode.Silent:
                        bSound = false;
                        bVibrate = false;
                        Logger.Trace("[AndroidAudibleAlertTask:PlayDefaultNotification] Silent");
                        break;
                    case RingerMode.Vibrate:
                        bSound = false;
                        bVibrate = true;
                        Logger.Trace("[AndroidAudibleAlertTask:PlayDefaultNotification] Vibrate");
                        break;
                    case RingerMode.Normal:
                    // Normal shares its branch with default, so any ringer mode not listed here
                    // gets both vibration and sound.
                    default:
                        bSound = true;
                        bVibrate = true;
                        Logger.Trace("[AndroidAudibleAlertTask:PlayDefaultNotification] Normal");
                        break;
                }

                Logger.Trace("[AndroidAudibleAlertTask:PlayDefaultNotification] bVibrate=" + bVibrate);
                Logger.Trace("[AndroidAudibleAlertTask:PlayDefaultNotification] bSound=" + bSound);

                // Are we vibrating the phone?
                if(bVibrate)
                {
                    // Send a vibration
                    this.Vibrate(1000);
                }

                // Playing a sound?
                if(bSound)
                {
                    // Send a default sound
                    this.Audible();
                }

            }
            catch (Exception e)
            {
                // Log message
                Logger.Trace("[AndroidAudibleAlertTask:PlayDefaultNotification] EXCEPTION E=" + e.ToString());
            }

            // Indicate result
            return bSuccess;
        }

        protected override bool Vibrate(long lMilliseconds)
        {
            // Default to return failure
            bool bSuccess = false;

            // An exception here, such as a missing vibrator service, is logged, and the method
            // returns false.
            try
            {
                // Get handle to vibrator
                Android.OS.Vibrator vibrate = (Android.OS.Vibrator) Application.Context.GetSystemService(Context.VibratorService);
                // The duration is in milliseconds, so the 1000 passed by PlayNotification is one
                // second.
                vibrate.Vibrate(lMilliseconds);
                // Disposes the .NET handle obtained above, which is why the next call fetches the
                // service again.
                vibrate.Dispose();

                // We were successful
                bSuccess = true;
            }
            catch (Exception e)
            {
                // Log message
                Logger.Trace("[AndroidAudibleAlertTask:Vibrate] EXCEPTION E=" + e.ToString());
            }

            // Log message
            Logger.Trace("[AndroidAudibleAlertTask:Vibrate] bSuccess=" + bSuccess);

            // Indicate successs
            return bSuccess;
        }

        protected override bool Audible()
        {
            // Default to return failure
            bool bSuccess = false;

            // Log message
            Logger.Trace("[AndroidAudibleAlertTask:Audible] Play");

            // Play.
            try
            {
                // Default
                Android.Net.Uri alarmUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);

                // Create player
                MediaPlayer alarm = new MediaPlayer ();
                // The data source and stream type are set before Prepare, as MediaPlayer requires,
                // and the synchronous Prepare must finish before Start.
                alarm.SetDataSource (Application.Context, alarmUri);
                alarm.SetAudioStreamType (Stream.Notification);
                alarm.Prepare ();
                // Registered before Start so the handler is in place when playback ends; sender is
                // this same player, so each playback releases only its own instance.
                alarm.Completion += (object sender, EventArgs e) => 
                {
                    // Release resources
                    ((MediaPlayer) sender).Release();

                    // Log message
                    Logger.Trace("[AndroidAudibleAlertTask:Audible:Completion] Released");
                };

                // Play
                alarm.Start ();
            }
            catch (Exception e)
            {
                // Log message
                Logger.Trace("[AndroidAudibleAlertTask:Audible] EXCEPTION E=" + e.ToString());
            }

            // Log message
            Logger.Trace("[AndroidAudibleAlertTask:Audible] bSuccess=" + bSuccess);

            // Indicate result
            return bSuccess;
        }
        #endregion
    }
}
