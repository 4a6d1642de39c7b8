/*
 * Sets up the app process. After the base application's own start-up, OnCreate fills the TinyIoC
 * container with the database, data models, background models, file system, Dropbox model and
 * camera, then with the outbox senders. It finally resolves three background models so their
 * instances exist from then on. StartBackgroundModels runs after RegisterModels so that the
 * objects it creates are the registered singletons later callers get. The three steps are virtual,
 * so a subclass can override any of them.
 */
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
using BririDex.Shared.Core.Database.Outbox;
using QuameFen.Shared.Core.Models.Geolocation;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages;
using QuameFen.Shared.Core.Models.Push;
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
	[Application(Label = "@string/ranger_general_app_name")]
	public class RangerApp : RangerApplication
	{
		/// <summary>
		/// This is the constructor form the Xamarin.Android runtime calls to wrap the Java
		/// application object; it only passes the handle on to the base.
		/// </summary>
		public RangerApp( IntPtr handle, JniHandleOwnership ownerShip ) :
			base( handle, ownerShip )
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();
			RegisterModels();
			RegisterOutboxSenders();
			StartBackgroundModels();
		}

		/// <summary>
		/// The base application reads the preferences screen from this XML resource, the same one
		/// the login screen's Settings menu opens.
		/// </summary>
		protected override int GetPreferencesXmlResourceId()
		{
			return Resource.Xml.preferences;
		}

		protected override void RegisterAlerts()
		{
			base.RegisterAlerts();
			// This runs after the base registrations, so in TinyIoC it replaces any mapping for
			// IAlertManager<RangerAlertType> the base made. RangerAlertManager is created once and
			// reused.
			TinyIoCContainer.Current.Register<IAlertManager<RangerAlertType>, QuameFen.Shared.Droid.UI.Alert.RangerAlertManager>().AsSingleton();
		}

		/// <summary>
		/// One database and one instance of each data and background model, shared by all callers.
		/// </summary>
		protected virtual void RegisterModels()
		{
			Logger.Trace( "[RangerApp:RegisterModels]" );

			// Because this is registered as an instance, every resolve of DatabaseManager returns
			// this one object, built here at start-up rather than on first use.
			TinyIoCContainer.Current.Register<DatabaseManager>( new DatabaseManager( "Ranger" ) );
			TinyIoCContainer.Current.Register<ConfigurationDataModel>().AsSingleton();
			TinyIoCContainer.Current.Register<PropertyDataModel>().AsSingleton();
			TinyIoCContainer.Current.Register<PatrolDataModel>().AsSingleton();
			TinyIoCContainer.Current.Register<ViolationDataModel>().AsSingleton();
			TinyIoCContainer.Current.Register<AppAlertDataModel>().AsSingleton();
			TinyIoCContainer.Current.Register<AppEventDataModel>().AsSingleton();
			TinyIoCContainer.Current.Register<VehicleMakeModelDataModel>().AsSingleton();
			TinyIoCContainer.Current.Register<OutboxBackgroundModel>().AsSingleton();
			TinyIoCContainer.Current.Register<PushBackgroundModel>().AsSingleton();
			TinyIoCContainer.Current.Register<GeolocationBackgroundModel>().AsSingleton();
			// Resolves of ILocalFileSystem get the one AndroidLocalFileSystem.
			TinyIoCContainer.Current.Register<ILocalFileSystem, AndroidLocalFileSystem>().AsSingleton();
			// An instance registration lets the model receive its constructor argument, and it
			// means the model is built here immediately.
			TinyIoCContainer.Current.Register( new DropboxBackgroundModel( DropboxThumbnailURL.SCHEME_THUMBNAIL ) );
			TinyIoCContainer.Current.Register<AndroidCamera>().AsSingleton();
		}

		/// <summary>
		/// The outbox resolves each queued message's sender by the message's full type name.
		/// </summary>
		protected virtual void RegisterOutboxSenders()
		{
			Logger.Trace( "[RangerApp:RegisterOutboxSenders]" );

			// Each registration is named by a message type's full name. PatrolModel sends the five
			// patrol message types and ViolationModel the six violation ones. A message type not
			// listed here has no sender registered under its name.
			TinyIoCContainer.Current.Register<IOutboxSender, PatrolModel>( typeof( PatrolAssignedOutboxMessage ).FullName );
			TinyIoCContainer.Current.Register<IOutboxSender, PatrolModel>( typeof( PatrolUpdatedOutboxMessage ).FullName );
			TinyIoCContainer.Current.Register<IOutboxSender, PatrolModel>( typeof( PatrolUnassignedOutboxMessage ).FullName );
			TinyIoCContainer.Current.Register<IOutboxSender, PatrolModel>( typeof( PatrolStatusUpdateOutboxMessage ).FullName );
			TinyIoCContainer.Current.Register<IOutboxSender, PatrolModel>( typeof( PatrolAssignmentRequestOutboxMessage ).FullName );
			TinyIoCContainer.Current.Register<IOutboxSender, ViolationModel>( typeof( ViolationStatusUpdateOutboxMessage ).FullName );
			TinyIoCContainer.Current.Register<IOutboxSender, ViolationModel>( typeof( ViolationCreatedOutboxMessage ).FullName );
			TinyIoCContainer.Current.Register<IOutboxSender, ViolationModel>( typeof( ViolationUpdatedOutboxMessage ).FullName );
			TinyIoCContainer.Current.Register<IOutboxSender, ViolationModel>( typeof( ViolationSaveDocumentReferenceOutboxMessage ).FullName );
			TinyIoCContainer.Current.Register<IOutboxSender, ViolationModel>( typeof( ViolationTowJobStatusUpdateOutboxMessage ).FullName );
			TinyIoCContainer.Current.Register<IOutboxSender, ViolationModel>( typeof( ViolationDetailUpdateOutboxMessage ).FullName );
		}

		/// <summary>
		/// The background models subscribe to the session's Login/Logout in their constructors, so
		/// their one instance is made before any login (or the splash's resume of a stored session).
		/// </summary>
		protected virtual void StartBackgroundModels()
		{
			Logger.Trace( "[RangerApp:StartBackgroundModels]" );

			// The results are discarded; each call is made only to construct the singleton now.
			TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
			TinyIoCContainer.Current.Resolve<PushBackgroundModel>();
			TinyIoCContainer.Current.Resolve<GeolocationBackgroundModel>();
		}
	}
}
