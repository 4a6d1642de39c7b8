/*
 * Android application object that, once created, receives every activity's lifecycle callbacks and
 * fills the shared TinyIoC container with Android implementations of the core platform services:
 * logger, message hub, system and app info, geolocation, phone, email, map, SMS, settings and
 * alerts. Each registration step is a protected virtual method, so a subclass can replace or
 * extend any one of them. GetPreferencesXmlResourceId lets a subclass supply the preferences XML
 * that RegisterSettings hands to AndroidSettings. The lifecycle callbacks keep running counts of
 * started, stopped, resumed and paused activities and remember the last resumed activity.
 * IsApplicationVisible and IsApplicationInForeground compare those counts.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.OS;

using BririDex.Shared.Core.UI.Alert;

// ================================================================================================
namespace BririDex.Shared.Droid.App
{
	/// <summary>
	/// The class is its own IActivityLifecycleCallbacks, registered in OnCreate, so all the
	/// callbacks for every activity in the process land on this single object and its counters.
	/// </summary>
	public class BaseApplication : Application, Application.IActivityLifecycleCallbacks
	{

		// --------------------------------------------------------------------------------
		/// <summary>
		/// BaseApplication
		/// </summary>
		/// <param name="handle"></param>
		/// <param name="ownerShip"></param>
		public BaseApplication (IntPtr handle, JniHandleOwnership ownerShip)
			: base (handle, ownerShip)
		{
			Console.WriteLine( "[BaseApplication:BaseApplication]");
			// This class only ever assigns false to this property; setting it true is left to
			// callers.
			IsRootActivityInitialized = false;
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// IsRootActivityInitialized
		/// </summary>
		public bool IsRootActivityInitialized{ get; set;}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// CurrentActivity
		/// </summary>
		public Activity CurrentActivity{ get; set;}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// ResumedCount
		/// </summary>
		protected int ResumedCount{ get; set;}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// PausedCount
		/// </summary>
		protected int PausedCount{ get; set;}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// StartedCount
		/// </summary>
		protected int StartedCount{ get; set;}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// StoppedCount
		/// </summary>
		protected int StoppedCount{ get; set;}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// OnCreate
		/// </summary>
		// [CL->L]
		public override void OnCreate ()
		{
			// Android requires the base OnCreate to run before the application does its own setup.
			base.OnCreate ();

			Console.WriteLine( "[BaseApplication:OnCreate]");

			// Registering here, before any activity exists, lets the counters below start from
			// zero with the first activity's callbacks.
			this.RegisterActivityLifecycleCallbacks( this);

			// --- Setup Container & Dependencies ---

			RegisterLogger();
			// These steps run after RegisterLogger, so their Logger.Trace calls come after the
			// Android logger is in the container.
			RegisterMessageBus();
			RegisterSystemInfo();
			RegisterApplicationInfo();
			RegisterGeolocationManager();
			RegisterDeviceServices();
			// RegisterSettings asks the virtual GetPreferencesXmlResourceId for its resource, so a
			// subclass override is already in effect at this point.
			RegisterSettings();
			RegisterAlerts();
		}


		// =================================================================================
		#region Container Setup Methods
		/// <summary>
		/// RegisterLogger
		/// </summary>
		protected virtual void RegisterLogger()
		{
			// Registers one ready-made AndroidLogger instance, so resolving IPlatformLogger hands
			// back that same object.
			TinyIoC.TinyIoCContainer.Current.Register<BririDex.Shared.Core.Diagnostics.IPlatformLogger>( new Shared.Droid.Diagnostics.AndroidLogger());  
			BririDex.Shared.Core.Diagnostics.Logger.Trace( "[BaseApplication:RegisterLogger] Logger initialized and registered");
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// RegisterMessageBus
		/// </summary>
		protected virtual void RegisterMessageBus()
		{
			// A single hub instance is registered, so every component that resolves
			// ITinyMessengerHub publishes and subscribes on the same bus.
			TinyIoC.TinyIoCContainer.Current.Register<TinyMessenger.ITinyMessengerHub>( new TinyMessenger.TinyMessengerHub()); 
			BririDex.Shared.Core.Diagnostics.Logger.Trace( "[BaseApplication:RegisterMessageBus] Messenger initialized and registered");
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// RegisterSystemInfo
		/// </summary>
		protected virtual void RegisterSystemInfo()
		{
			// The delegate runs when IPlatformSystemInfo is resolved and builds an
			// AndroidSystemInfo with this application as its Context.
			TinyIoC.TinyIoCContainer.Current.Register<BririDex.Shared.Core.Environment.IPlatformSystemInfo>(
				( c, p) => new BririDex.Shared.Droid.Environment.AndroidSystemInfo( this));

			// write it to log for fun
			BririDex.Shared.Core.Environment.SystemInfo oTmp = new BririDex.Shared.Core.Environment.SystemInfo( null);
			// oTmp serves only this log line and is then dropped.
			BririDex.Shared.Core.Diagnostics.Logger.Trace( "[BaseApplication:RegisterSystemInfo] SystemInfo=" + oTmp.ToString());
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// RegisterApplicationInfo
		/// </summary>
		protected virtual void RegisterApplicationInfo()
		{
			// Same factory pattern as system info; the container-built AndroidApplicationInfo uses
			// the one-argument constructor, so its short name, company and host fields stay empty.
			TinyIoC.TinyIoCContainer.Current.Register<BririDex.Shared.Core.Environment.IPlatformApplicationInfo>(
				( c, p) => new BririDex.Shared.Droid.Environment.AndroidApplicationInfo( this));

			// write it to log for fun
			BririDex.Shared.Core.Environment.ApplicationInfo oTmp = new BririDex.Shared.Core.Environment.ApplicationInfo( null);
			BririDex.Shared.Core.Diagnostics.Logger.Trace( "[BaseApplication:RegisterApplicationInfo] ApplicationInfo=" + oTmp);
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// RegisterGeolocationManager
		/// </summary>
		protected virtual void RegisterGeolocationManager()
		{
			BririDex.Shared.Core.Geolocation.XamarinMobile.GeolocationManager oGeolocationManager = new Shared.Core.Geolocation.XamarinMobile.GeolocationManager();
			// AndroidSetup receives this application before the manager is registered, so whatever
			// resolves IGeolocationManager gets an instance that has already been set up.
			oGeolocationManager.AndroidSetup( this);
			TinyIoC.TinyIoCContainer.Current.Register<BririDex.Shared.Core.Geolocation.IGeolocationManager>( oGeolocationManager);

			BririDex.Shared.Core.Diagnostics.Logger.Trace( "[BaseApplication:RegisterGeolocationManager] GeolocationManager initialized and registered");  

		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// RegisterDeviceServices
		/// </summary>
		protected virtual void RegisterDeviceServices()
		{
			BririDex.Shared.Core.Diagnostics.Logger.Trace( "[BaseApplication:RegisterDeviceServices]");

			// These are type registrations rather than instances; the container builds the Android
			// classes through their parameterless constructors when the interfaces are resolved.
			TinyIoC.TinyIoCContainer.Current.Register<BririDex.Shared.Core.DeviceServices.IPlatformPhone, Shared.Droid.DeviceServices.AndroidPhone>();
			TinyIoC.TinyIoCContainer.Current.Register<BririDex.Shared.Core.DeviceServices.IPlatformEmail, Shared.Droid.DeviceServices.AndroidEmail>();
			TinyIoC.TinyIoCContainer.Current.Register<BririDex.Shared.Core.DeviceServices.IPlatformMap, Shared.Droid.DeviceServices.AndroidMap>();
			TinyIoC.TinyIoCContainer.Current.Register<BririDex.Shared.Core.DeviceServices.IPlatformSMS, Shared.Droid.DeviceServices.AndroidSMS>();
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// RegisterAlerts
		/// </summary>
		protected virtual void RegisterAlerts()
		{
			BririDex.Shared.Core.Diagnostics.Logger.Trace( "[BaseApplication:RegisterAlerts]");

			// AsMultiInstance gives each resolve a new alert task, while the next line's
			// AsSingleton makes every resolve share one alert manager.
			TinyIoC.TinyIoCContainer.Current.Register<IAudibleAlertTask, Shared.Droid.UI.Alert.AndroidAudibleAlertTask>().AsMultiInstance();
			TinyIoC.TinyIoCContainer.Current.Register<IAlertManager<int>, Shared.Droid.UI.Alert.AndroidAlertManager<int>>().AsSingleton();
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// GetPreferencesXmlResourceId
		/// </summary>
		protected virtual int GetPreferencesXmlResourceId()
		{
			// Zero means no preferences XML: AndroidSettings then skips applying XML defaults.
			// Subclasses override this to return their preferences resource id.
			return 0;
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// RegisterSettings
		/// </summary>
		protected virtual void RegisterSettings()
		{
			BririDex.Shared.Core.Diagnostics.Logger.Trace( "[BaseApplication:RegisterSettings]");

			// With the base value 0, AndroidSettings only opens the preferences and runs its
			// first-run marker logic. With a non-zero id, it first applies the XML defaults.
			int iPreferencesResourceId = this.GetPreferencesXmlResourceId();
			BririDex.Shared.Core.Diagnostics.Logger.Trace( "[BaseApplication:RegisterSettings] iPreferencesResourceId=" + iPreferencesResourceId);

			// The settings object is built at this point rather than when it is resolved, so its
			// constructor reads and, on first run, writes the preferences during application
			// start.
			TinyIoC.TinyIoCContainer.Current.Register<BririDex.Shared.Core.Settings.IPlatformSettings>( 
				new Shared.Droid.Settings.AndroidSettings( this, iPreferencesResourceId));
			BririDex.Shared.Core.Diagnostics.Logger.Trace( "[BaseApplication:RegisterSettings] Complete");
		}
		#endregion  // Container Setup Methods


		// =================================================================================
		#region Methods
		/// <summary>
		/// Implements Application.IActivityLifecycleCallbacks
		/// </summary>
		public void OnActivityCreated (Activity activity, Android.OS.Bundle savedInstanceState)
		{
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// Implements Application.IActivityLifecycleCallbacks
		/// </summary>
		public void OnActivityDestroyed (Android.App.Activity activity)
		{
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// Implements Application.IActivityLifecycleCallbacks 
		/// </summary>
		public void OnActivityPaused (Android.App.Activity activity)
		{
			// The counters only ever increase; the comparisons in IsApplicationVisible and
			// IsApplicationInForeground depend on matched pairs of callbacks.
			this.PausedCount++;
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// Implements Application.IActivityLifecycleCallbacks
		/// </summary>
		public void OnActivityResumed (Android.App.Activity activity)
		{
			this.ResumedCount++;

			BririDex.Shared.Core.Diagnostics.Logger.Trace( "[BaseApplication:OnActivityResumed] Update CurrentActivity");
			this.CurrentActivity = null;
			// Holds the most recently resumed activity; the paused, stopped and destroyed
			// callbacks leave it unchanged.
			this.CurrentActivity = activity;
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// Implements Application.IActivityLifecycleCallbacks
		/// </summary>
		public void OnActivitySaveInstanceState (Android.App.Activity activity, Android.OS.Bundle outState)
		{
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// Implements Application.IActivityLifecycleCallbacks
		/// </summary>
		public void OnActivityStarted (Android.App.Activity activity)
		{
			// Counts each onStart of any activity, paired with the StoppedCount increment in
			// OnActivityStopped.
			this.StartedCount++;
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// Implements Application.IActivityLifecycleCallbacks
		/// </summary>
		public void OnActivityStopped (Android.App.Activity activity)
		{
			this.StoppedCount++;
		}


		// ---------------------------------s-----------------------------------------------
		/// <summary>
		/// IsApplicationVisible
		/// </summary>
		public bool IsApplicationVisible()
		{
			// Example: A starts (1), B starts (2), A stops (1 stopped), so 2 > 1 is true. When B
			// also stops, 2 > 2 is false and the app is no longer visible.
			return this.StartedCount > this.StoppedCount;
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// IsApplicationInForeground
		/// </summary>
		public bool IsApplicationInForeground()
		{
			// Same pairing as visibility, using resumed and paused. One activity resumed and none
			// paused gives 1 > 0, so the app counts as in the foreground.
			return this.ResumedCount > this.PausedCount;
		}


		#endregion  // Methods

	}  // class
}  // namespace
