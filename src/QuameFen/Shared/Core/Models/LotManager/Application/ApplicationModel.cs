/*
 * Registers a shared database manager and several data models as singletons in the global TinyIoC
 * container, so every later resolve of those types returns the same instance. StartupHandler must
 * run before anything resolves them; ShutdownHandler only logs.
 */
using BririDex.Shared.Core.Database;
using QuameFen.Shared.Core.Database;
using TinyIoC;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Database.VehicleMakesModels;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.LotManager.InventoryCheck;

namespace QuameFen.Shared.Core.Models.LotManager.Application
{
    public class ApplicationModel : RangerModel
    {
        public ApplicationModel ()
        {
            Logger.Trace("[ApplicationModel:ApplicationModel]");
        }

		/// <summary>
		/// Returns true once registration finishes; an exception thrown while registering
		/// propagates instead of producing false.
		/// </summary>
		public bool StartupHandler ()
		{
			bool bSuccess = false;

			Logger.Trace ("[ApplicationModel:StartupHandler]");

			RegisterIoC ();

			bSuccess = true;

			Logger.Trace ("[ApplicationModel:StartupHandler] bSuccess=" + bSuccess);

			return bSuccess;
		}

		/// <summary>
		/// No teardown happens here, so the container registrations remain in place.
		/// </summary>
		public bool ShutdownHandler ()
		{
			bool bSuccess = false;

			Logger.Trace ("[ApplicationModel:ShutdownHandler]");

			bSuccess = true;

			Logger.Trace ("[ApplicationModel:ShutdownHandler] bSuccess=" + bSuccess);

			return bSuccess;
		}

		protected void RegisterIoC ()
		{
			Logger.Trace ("[ApplicationModel:SetupIoC]");

			// register database
            TinyIoCContainer.Current.Register<DatabaseManager>(new DatabaseManager("RangerLM")); //Note that the instance is shared for all dependents. I.e. it's a singleton.
			// AsSingleton makes TinyIoC build each model once, on its first resolve, and reuse it
			// afterwards.
			TinyIoCContainer.Current.Register<ConfigurationDataModel> ().AsSingleton ();

			TinyIoCContainer.Current.Register<VehicleMakeModelDataModel> ().AsSingleton ();

			TinyIoCContainer.Current.Register<SearchModel> ().AsSingleton ();
			TinyIoCContainer.Current.Register<PendingModel> ().AsSingleton ();
			TinyIoCContainer.Current.Register<InventoryCheckModel> ().AsSingleton ();
            TinyIoCContainer.Current.Register<VehicleConditionModel>().AsSingleton();
        }
    }
}
