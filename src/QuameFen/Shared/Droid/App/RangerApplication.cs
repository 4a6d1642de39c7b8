/*
 * Adapts the shared Android application base class for this app by overriding its registration
 * hooks. The geolocation hook keeps the base registration and then sets the position-change
 * interval on the resolved manager. The application-info hook registers a factory for
 * IPlatformApplicationInfo in the current TinyIoC container, in place of the base registration.
 */
using System;

using Android.App;
using Android.Runtime;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Geolocation.XamarinMobile;
using BririDex.Shared.Droid.App;
using BririDex.Shared.Droid.Environment;
using QuameFen.Shared.Droid.Environment;
using TinyIoC;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Environment;

namespace QuameFen.Shared.Droid.App
{
	public class RangerApplication : BaseApplication
	{
		#region Construction

		public RangerApplication( IntPtr handle, JniHandleOwnership ownerShip ) :
			base( handle, ownerShip )
		{
			Console.WriteLine( "[RangerApplication:RangerApplication]" );
		}

		#endregion

		#region Methods

		public override void OnCreate()
		{
			base.OnCreate();
			Logger.Trace( "[RangerApplication:OnCreate]" );
		}

		protected override void RegisterGeolocationManager()
		{
			// Base registration runs first so that the Resolve call below has an
			// IGeolocationManager to return.
			base.RegisterGeolocationManager();

			try
			{
				IGeolocationManager oLocMgr = TinyIoCContainer.Current.Resolve<IGeolocationManager>();
				// Only the XamarinMobile GeolocationManager exposes MinimumTimeForPositionChanged;
				// any other implementation fails this cast and keeps its own settings.
				GeolocationManager oXMLocMgr = oLocMgr as GeolocationManager;

				if ( oXMLocMgr != null )
					oXMLocMgr.MinimumTimeForPositionChanged = TimeSpan.FromSeconds( 8 );
			}

			catch ( Exception ex )
			{
				// A failed resolve is only logged, so startup continues with the base geolocation
				// settings.
				Logger.Trace( "[RangerApplication:RegisterGeolocationManager] EXCEPTION E=" + ex );
			}
		}

		protected override void RegisterApplicationInfo()
		{
			// The factory wraps this application, as its Context, in a RangerApplicationInfo.
			TinyIoCContainer.Current.Register<IPlatformApplicationInfo>( ( c, p ) => new RangerApplicationInfo( this ) );
			Logger.Trace( "[RangerApplication:RegisterApplicationInfo] ApplicationInfo=" + new BririDex.Shared.Core.Environment.ApplicationInfo( null ) );
		}
		#endregion
	}
}
