using System;

using Android.App;
using Android.Runtime;
using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.Common.AppAlerts;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Database.PrivateProperty.Properties;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Database.VehicleMakesModels;
using QuameFen.Shared.Core.FileSystem;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Droid.App;
using QuameFen.Shared.Droid.FileSystem;
using QuameFen.Shared.Droid.Integration.Camera;
using TinyIoC;
using Logger = BririDex.Shared.Core.Diagnostics.Logger;

namespace Shared.Droid
{
	/// <summary>
	/// The app's start: the shared RangerApplication, plus the registrations its screens and models
	/// resolve.
	/// </summary>
	[Application]
	public class RangerApp : RangerApplication
	{
		public RangerApp( IntPtr handle, JniHandleOwnership ownerShip ) :
			base( handle, ownerShip )
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();
			RegisterModels();
		}

		protected override int GetPreferencesXmlResourceId()
		{
			return Resource.Xml.preferences;
		}

		protected override void RegisterAlerts()
		{
			base.RegisterAlerts();
			TinyIoCContainer.Current.Register<IAlertManager<RangerAlertType>, BririDex.Shared.Droid.UI.Alert.AndroidAlertManager<RangerAlertType>>().AsSingleton();
		}

		/// <summary>
		/// One database and one instance of each data and background model, shared by all callers.
		/// </summary>
		protected virtual void RegisterModels()
		{
			Logger.Trace( "[RangerApp:RegisterModels]" );

			TinyIoCContainer.Current.Register<DatabaseManager>( new DatabaseManager( "Ranger" ) );
			TinyIoCContainer.Current.Register<ConfigurationDataModel>().AsSingleton();
			TinyIoCContainer.Current.Register<PropertyDataModel>().AsSingleton();
			TinyIoCContainer.Current.Register<PatrolDataModel>().AsSingleton();
			TinyIoCContainer.Current.Register<ViolationDataModel>().AsSingleton();
			TinyIoCContainer.Current.Register<AppAlertDataModel>().AsSingleton();
			TinyIoCContainer.Current.Register<AppEventDataModel>().AsSingleton();
			TinyIoCContainer.Current.Register<VehicleMakeModelDataModel>().AsSingleton();
			TinyIoCContainer.Current.Register<OutboxBackgroundModel>().AsSingleton();
			TinyIoCContainer.Current.Register<ILocalFileSystem, AndroidLocalFileSystem>().AsSingleton();
			TinyIoCContainer.Current.Register( new DropboxBackgroundModel( DropboxThumbnailURL.SCHEME_THUMBNAIL ) );
			TinyIoCContainer.Current.Register<AndroidCamera>().AsSingleton();
		}
	}
}
