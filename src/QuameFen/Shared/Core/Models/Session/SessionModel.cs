/*
 * Runs the client side of a session: it logs in, then loads server configuration, vehicle makes
 * and models, and lots and properties, and it logs out. Results are kept through the configuration
 * store, and other code reads them back later. The stored SessionID marks the session: a value
 * above zero means logged in, and ClearSession sets it to 0. ExecuteLoginAndConfiguration runs its
 * steps in order and stops at the first failure, whose error code and message become the result.
 * The static HandledLoginSuccess flag makes the login event and message fire once until a
 * successful logout resets it.
 */
#region Using Directives

using System;
using System.Threading.Tasks;

using TinyIoC;
using BririDex.Shared.Core.Diagnostics;

using QuameFen.Shared.Core.Encryption;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.Session.Credentials;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.Types;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.General.AppSessionService.Login;
using QuameFen.Shared.Core.WebServices.General.AppSessionService.GetConfiguration;
using QuameFen.Shared.Core.WebServices.General.AppSessionService.Logout;
using QuameFen.Shared.Core.WebServices.LotManager.ListVehicleMakesAndModels;
using QuameFen.Shared.Core.Models.PrivateProperty.Properties;
using QuameFen.Shared.Core.Database.VehicleMakesModels;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesByCompany;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;

#endregion

namespace QuameFen.Shared.Core.Models.Session
{
	public class SessionModel : RangerModel
	{
		#region Constructors

		public SessionModel ()
		{
			// Nothing to do
		}

		#endregion

		#region Constants

		/// <summary>
		/// Holds the same value that ClearSession writes to SessionID, which is 0, meaning no
		/// active session.
		/// </summary>
		public const int SESSION_NONE = 0;

		#endregion

		#region Static Variables

		/// <summary>
		/// Static, so every SessionModel instance shares it. HandleLoginSuccess sets it and
		/// HandleLogoutSuccess clears it, which stops CheckLogin and a fresh login from both
		/// recording the login event.
		/// </summary>
		protected static bool HandledLoginSuccess { get; set; }

		#endregion

		#region Composite Model Data Manipulation

		public void UIOpenScreenHandler () 
		{
			Logger.Trace ("[SessionModel:UIOpenScreenHandler]");
		}

		public void UICloseScreenHandler () 
		{
			Logger.Trace ("[SessionModel:UICloseScreenHandler]");

			// Nothing to do
		}

		/// <summary>
		/// Records the "Login (or Resume)" app event and publishes SessionEvent.Login only on the
		/// first call while the flag is false. Later calls return false, and the flag is set in
		/// both branches. The SessionID is read only for the event text.
		/// </summary>
		protected virtual async Task<bool> HandleLoginSuccess ()
		{
			var bResult = false;

			Logger.Trace ("[SessionModel:HandleLoginSuccess]");

			if (!SessionModel.HandledLoginSuccess) {
								
				Logger.Trace ("[SessionModel:HandleLoginSuccess] First time (for this Android process)");

				long lSessionID = await this.GetConfigurationValue<long> ("SessionID");

				Logger.Trace ("[SessionModel:HandleLoginSuccess] Record AppEvent");

				var oAppEventModel = new AppEventModel ();
				await oAppEventModel.Add (
					 "Login (or Resume)",
					 "Opened SessionID=" + lSessionID,
					 AppEventCategoryType.Session, 
					 AppEventPriorityType.Informative);

				Logger.Trace ("[SessionModel:HandleLoginSuccess] Publish Login");

				var oSessionEventMessage = new SessionEventMessage ();
				oSessionEventMessage.SessionEvent = SessionEvent.Login;
				oSessionEventMessage.PublishAsync ();
		    
				bResult = true;
			}
			else
				Logger.Trace ("[SessionModel:HandleLoginSuccess] Already run.  Nothing to do.");

			// Do not "re-trigger" the sync again.
			SessionModel.HandledLoginSuccess = true;

			return bResult;
		}

		/// <summary>
		/// A failed login clears any stored SessionID, so CheckLogin will not treat an earlier
		/// session as still active. Returns whether that write succeeded.
		/// </summary>
		protected virtual async Task<bool> HandleLoginFailure ()
		{
			Logger.Trace ("[SessionModel:HandleLoginFailure]");

			bool bSuccess = await this.ClearSession ();

			Logger.Trace ("[SessionModel:ResetConfiguration] bSuccess=" + bSuccess);

			return bSuccess;
		}

		/// <summary>
		/// Uses the stored SessionID to decide login state. For example, 42 gives true and runs
		/// HandleLoginSuccess, while 0 or a negative value gives false with no side effects. If the
		/// container returns no configuration model, the result is false.
		/// </summary>
		public async Task<bool> CheckLogin ()
		{
			var bLoggedIn = false;

			Logger.Trace ("[SessionModel:CheckLogin]");

			var oConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel> ();

			if (oConfigurationDataModel != null) {
				long lSessionID = await oConfigurationDataModel.Get<long> ("SessionID");

				if (lSessionID > 0) {
					bLoggedIn = true;

					await this.HandleLoginSuccess ();
				}
			}

			Logger.Trace ("[SessionModel:CheckLogin] bLoggedIn=" + bLoggedIn);

			return bLoggedIn;
		}
			
		/// <summary>
		/// Each step runs only if the step before it succeeded. For example, if the configuration
		/// step fails, the vehicle and property steps never run, and that step's ErrorCode and
		/// ErrorMessage are returned. Whatever the outcome, exactly one of the success or failure
		/// handlers runs afterwards.
		/// </summary>
		public async Task<ExecuteResult> ExecuteLoginAndConfiguration (SessionCredentials oLoginRequest)
		{
			var oResult = new ExecuteResult ();

			Logger.Trace ("[SessionModel:ExecuteLoginAndConfiguration]");

			ExecuteResult<LoginResponsePayload> oLoginExecuteResult = await this.ExecuteLogin (oLoginRequest);

			if (oLoginExecuteResult.Success) {
				// If the server's SessionID cannot be converted to a long, the exception is
				// swallowed and -1 is passed to the later requests.
				long lSessionID = -1;

				try {
					lSessionID = Convert.ToInt64 (oLoginExecuteResult.Result.SessionID);
				} catch (Exception) {

				}

				Logger.Trace ("[SessionModel:ExecuteLoginAndConfiguration] lSessionID=" + lSessionID);

				var oConfigurationResult = await this.ExecuteConfiguration (lSessionID);

				if (oConfigurationResult.Success) {
					var oVehicleResult = await this.ExecuteVehicleMakesAndModels (lSessionID);

					Logger.Trace ("[SessionModel:ExecuteLoginAndConfiguration] Vehicle oResult.Success=" + oResult.Success);

					if (oVehicleResult.Success) {

						var oPropertyModel = new PropertyModel ();

						var oPropertyResult = await oPropertyModel.ListLotsAndPropertiesByCompany ();

						if (oPropertyResult.Success)
							oResult.Success = true;
						else {
							oResult.ErrorCode = oPropertyResult.ErrorCode;
							oResult.ErrorMessage = oPropertyResult.ErrorMessage;
						}

					} else {
						oResult.ErrorCode = oVehicleResult.ErrorCode;
						oResult.ErrorMessage = oVehicleResult.ErrorMessage;
					}

				} else {
					oResult.ErrorCode = oConfigurationResult.ErrorCode;
					oResult.ErrorMessage = oConfigurationResult.ErrorMessage;					
				}

			} else {
				oResult.ErrorCode = oLoginExecuteResult.ErrorCode;
				oResult.ErrorMessage = oLoginExecuteResult.ErrorMessage;
			}

			Logger.Trace ("[SessionModel:ExecuteLoginAndConfiguration] Handlers");

			// A failure at any stage, including the property list, clears the SessionID that the
			// configuration step may already have saved.
			if (oResult.Success) {
				await this.HandleLoginSuccess ();
			} else {
				await this.HandleLoginFailure ();
			}

			Logger.Trace ("[SessionModel:ExecuteLoginAndConfiguration] oResult=" + oResult);

			return oResult;
		}

		/// <summary>
		/// Builds the login payload from the credential subtype. User credentials send a username
		/// and an encrypted password. Driver credentials send company, truck, driver and PIN. Any
		/// other subtype sends only UUID and Type. Exceptions are logged and swallowed, so the
		/// caller receives whatever oResult held at that point.
		/// </summary>
		protected async Task<ExecuteResult<LoginResponsePayload>> ExecuteLogin (SessionCredentials oLoginRequest)
		{
			var oResult = new ExecuteResult<LoginResponsePayload> ();

			Logger.Trace ("[SessionModel:ExecuteLogin]");

			try {
				var oLoginRequestPayload = new LoginRequestPayload ();

				if (oLoginRequest is UserSessionCredentials) {
					var oUserSessionCredentials = (oLoginRequest as UserSessionCredentials);

					// Only the encrypted form of the password goes into the payload. The plain
					// password is never copied onto it.
					var oRangerEncryption = new RangerEncryption ();
					var sPasswordEncrypted = oRangerEncryption.EncryptToString (oUserSessionCredentials.Password);

					oLoginRequestPayload.Username = oUserSessionCredentials.Username;
					oLoginRequestPayload.Password = sPasswordEncrypted;
				} else if (oLoginRequest is DriverSessionCredentials) {
					var oDriverSessionCredentials = (oLoginRequest as DriverSessionCredentials);

					oLoginRequestPayload.TcID = oDriverSessionCredentials.Company;
					oLoginRequestPayload.TruckNo = oDriverSessionCredentials.Truck;
					oLoginRequestPayload.DriverNo = oDriverSessionCredentials.Driver;
					oLoginRequestPayload.Pin = oDriverSessionCredentials.PIN;
				}

				// The device identifier goes with every login, whatever the credential type.
				// GetUUID creates and stores one the first time.
				oLoginRequestPayload.UUID = await GetUUID ();

				// As we add new applications and source QuameFen database, ensure the correct field value is filled in.
				oLoginRequestPayload.Type = (oLoginRequest.SessionClientType == SessionClientType.PrivateProperty ? "PP" : "LM");

				var oServiceInvoked = new ServiceInvoker ();

				// The callback runs on a successful service response. It saves the username,
				// company name and credential type, and it marks the result successful only if
				// that save worked.
				oResult = await oServiceInvoked.InvokeWebServiceMethod <
				LoginRequest, LoginRequestPayload, LoginResponse, LoginResponsePayload, LoginService, LoginResponsePayload
				 >	(oLoginRequestPayload, oResult, async (oResponsePayload, oExecuteResult) => {

					Logger.Trace ("[SessionModel:ExecuteLogin] Success.  Now save session configuration");

					if (await this.SaveSessionConfiguration (oLoginRequest, oResponsePayload)) {
						oExecuteResult.Success = true;
					}
					else {
						oExecuteResult.ErrorMessage = "Session configuration not saved.";
					} 
				} );

				Logger.Trace ("[SessionModel:ExecuteLogin] Invoke complete");
    		}
			catch (Exception E) {
      			Logger.Trace ("[SessionModel:ExecuteLogin] EXEPTION E=" + E);
		  	}

			Logger.Trace ("[SessionModel:ExecuteLogin] oResult=" + oResult);

			return oResult;
		}

		/// <summary>
		/// Sends the SessionID from login to the configuration service. On success the callback
		/// stores the returned configuration through SaveGeneralConfiguration, which is where
		/// SessionID first reaches the store. Exceptions are logged and the result is returned as
		/// it stands.
		/// </summary>
		protected async Task<ExecuteResult<GetConfigurationResponsePayload>> ExecuteConfiguration (long lSessionID)
		{
			var oResult = new ExecuteResult<GetConfigurationResponsePayload> ();

			Logger.Trace ("[SessionModel:ExecuteConfiguration] Done");

			try {
				var oGetConfigurationRequestPayload = new GetConfigurationRequestPayload ();

				oGetConfigurationRequestPayload.SessionID = lSessionID;

				var oServiceInvoker = new ServiceInvoker ();

				oResult = await oServiceInvoker.InvokeWebServiceMethod <	
					GetConfigurationRequest, GetConfigurationRequestPayload, GetConfigurationResponse, GetConfigurationResponsePayload, GetConfigurationService, GetConfigurationResponsePayload
				> (oGetConfigurationRequestPayload, oResult, async (oResponsePayload, oExecuteResult) => {
					Logger.Trace ("[SessionModel:ExecuteConfiguration] SUCCESS!!!!");

					if (await this.SaveGeneralConfiguration (oResponsePayload)) {
						oResult.Success = true;
					}
					else {
						oResult.ErrorMessage = "General configuration not saved.";
					}
				});
			}
			catch (Exception E) {
				Logger.Trace ("[SessionModel:ExecuteConfiguration] EXEPTION E=" + E);
			}

			Logger.Trace ("[SessionModel:ExecuteConfiguration] oResult=" + oResult);

			return oResult;
		}

		/// <summary>
		/// Calls the service directly rather than through ServiceInvoker. A null response, payload
		/// or ErrorInfo gives "Communication Failure". A non-success ErrorInfo keeps the server's
		/// error details without setting Success. A success fills the local make and model table,
		/// and Success takes Populate's result.
		/// </summary>
		protected async  Task<ExecuteResult> ExecuteVehicleMakesAndModels (long lSessionID)
		{
			var oResult = new ExecuteResult ();

			Logger.Trace ("[SessionModel:ExecuteVehicleMakesAndModels] Done");

			try {
				var oListVehicleMakesAndModelsRequestPayload = new ListVehicleMakesAndModelsRequestPayload ();

				oListVehicleMakesAndModelsRequestPayload.SessionID = lSessionID;

				var oListVehicleMakesAndModelsRequest = new ListVehicleMakesAndModelsRequest ();
				oListVehicleMakesAndModelsRequest.Payload = oListVehicleMakesAndModelsRequestPayload;
				var oService = new ListVehicleMakesAndModelsService (oListVehicleMakesAndModelsRequest);

				var oResponse = await oService.ExecuteAsync <ListVehicleMakesAndModelsResponse> ();

				if ((oResponse != null) && (oResponse.Payload != null) && (oResponse.Payload.ErrorInfo != null)) {
					var oResponsePayload = oResponse.Payload;

					// Copies the server's error details even on success, so callers can read them
					// whichever way the call went.
					oResult.SetErrorDetails (oResponsePayload.ErrorInfo);

					if (oResponsePayload.ErrorInfo.IsSuccess ()) {
						Logger.Trace ("[SessionModel:ExecuteVehicleMakesAndModels] SUCCESS!!!!");

						var oVehicleMakeModel = TinyIoCContainer.Current.Resolve<VehicleMakeModelDataModel> ();

						if (oVehicleMakeModel != null) {
							oResult.Success = await oVehicleMakeModel.Populate (oResponsePayload.MakesAndModels);
						}
						else {
							oResult.ErrorMessage = "Database failed to open";
						}
						
					}
				}
				else {
					oResult.ErrorMessage = "Communication Failure";
				}

			}
			catch (Exception E) {
				Logger.Trace ("[SessionModel:ExecuteVehicleMakesAndModels] EXEPTION E=" + E);
			}

			Logger.Trace ("[SessionModel:ExecuteVehicleMakesAndModels] oResult=" + oResult);

			return oResult;
		}

		/// <summary>
		/// Writes the identity fields from the login response and the credential type: 2 for user,
		/// 1 for driver, 0 for any other subtype. DriverNumber and TruckNumber are set to empty for
		/// non-driver logins, so values from an earlier driver session do not carry over. Returns
		/// false only when no configuration model resolves.
		/// </summary>
		public async Task<bool> SaveSessionConfiguration (SessionCredentials oSessionCredentials, LoginResponsePayload oLoginResponse)
		{
			var bSuccess = false;

			Logger.Trace ("[SessionModel:SaveSessionConfiguration]");

			var oConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel> ();

			if (oConfigurationDataModel != null) {
				await oConfigurationDataModel.Set<string> ("UserName", oLoginResponse.Username);
				await oConfigurationDataModel.Set<string> ("CompanyName", oLoginResponse.TcName);

				if (oSessionCredentials is UserSessionCredentials) {
					var oUserSessionCredentials = (UserSessionCredentials)oSessionCredentials;

					await oConfigurationDataModel.Set<string> ("DriverNumber", String.Empty);
					await oConfigurationDataModel.Set<string> ("TruckNumber", String.Empty);
					await oConfigurationDataModel.Set<int> ("SessionCredentialsType", 2);

				} else if (oSessionCredentials is DriverSessionCredentials) {
					var oDriverSessionCredentials = (DriverSessionCredentials)oSessionCredentials;

					await oConfigurationDataModel.Set<string> ("DriverNumber", oDriverSessionCredentials.Driver);
					await oConfigurationDataModel.Set<string> ("TruckNumber", oDriverSessionCredentials.Truck);
					await oConfigurationDataModel.Set<int> ("SessionCredentialsType", 1);
				} else {
					await oConfigurationDataModel.Set<string> ("DriverNumber", String.Empty);
					await oConfigurationDataModel.Set<string> ("TruckNumber", String.Empty);
					await oConfigurationDataModel.Set<int> ("SessionCredentialsType", 0);
				}

				// Everything is set
				bSuccess = true;
			}

			Logger.Trace ("[SessionModel:SaveSessionConfiguration] bSuccess=" + bSuccess);

			return bSuccess;
		}

		/// <summary>
		/// Stores the session ID, company ID, cloud storage settings, the local creation time and
		/// the lot list. After this step CheckLogin sees a SessionID above zero. A missing
		/// Configuration or CloudStorageConfig would throw here, not return false.
		/// </summary>
		public async Task<bool> SaveGeneralConfiguration (GetConfigurationResponsePayload oResponsePayload)
		{
			var bSuccess = false;

			Logger.Trace ("[SessionModel:SaveGeneralConfiguration]");

			var oConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel> ();

			if (oConfigurationDataModel != null) {
				await oConfigurationDataModel.Set<long> ("SessionID", oResponsePayload.Configuration.SessionID);
				await oConfigurationDataModel.Set<int> ("CompanyID", oResponsePayload.Configuration.CompanyID);
				await oConfigurationDataModel.Set<string> ("CloudStorageType", oResponsePayload.Configuration.CloudStorageConfig.Type);
				await oConfigurationDataModel.Set<string> ("CloudStorageKey", oResponsePayload.Configuration.CloudStorageConfig.Key);
				await oConfigurationDataModel.Set<string> ("CloudStorageSecret", oResponsePayload.Configuration.CloudStorageConfig.Secret);
				await oConfigurationDataModel.Set<DateTime> ("SessionCreatedDateTime", DateTime.Now);

				// The lot list from the response is wrapped in Lots and stored as one value under
				// "LotList".
				var oLots = new Lots (oResponsePayload.Configuration.Lots);
				await oConfigurationDataModel.Set<Lots> ("LotList", oLots);

				Logger.Trace ("[SessionModel:SaveGeneralConfiguration] oLots=" + oLots.ToString ());

				bSuccess = true;
			}

			Logger.Trace ("[SessionModel:SaveGeneralConfiguration] bSuccess=" + bSuccess);

			return bSuccess;
		}
			
		/// <summary>
		/// Gives the same identifier across logins. It is read from "AppUUID", and only if that is
		/// null or empty is a new GUID made and saved. ClearSession does not remove it, so it
		/// survives logout.
		/// </summary>
		protected async Task<string> GetUUID ()
		{
			var sUUID = String.Empty;

			Logger.Trace ("[SessionModel:GetUUID]");

			sUUID = await this.GetConfigurationValue<string> ("AppUUID");

			if ((sUUID == null) || (sUUID.Length == 0)) {
				Logger.Trace ("[SessionModel:GetUUID] Generate");

				sUUID = Guid.NewGuid ().ToString ();

				await this.SetConfigurationValue<string> ("AppUUID", sUUID);
			}

			Logger.Trace ("[SessionModel:GetUUID] sUUID=" + sUUID);

			return sUUID;
		}

		/// <summary>
		/// The server must confirm the logout before any local state is cleared. If the service
		/// fails, the stored SessionID stays and its error code and message are returned. If the
		/// server succeeds but local cleanup fails, the result carries "Unable to reset
		/// configuration".
		/// </summary>
		public async Task<ExecuteResult> ExecuteLogout ()
		{
			var oResult = new ExecuteResult ();

			Logger.Trace ("[SessionModel:ExecuteLogout]");

			var lSessionID = await this.GetConfigurationValue<long>("SessionID");

			ExecuteResult<LogoutResponsePayload> oLogoutResult = await ExecuteLogoutService (lSessionID);

			if (oLogoutResult.Success) {
				// Clear the configuration data, which will result in a re-sync on "Sign In"
				oResult.Success = await this.HandleLogoutSuccess ();

				if (oResult.Success == false) {
					oResult.ErrorMessage = "Unable to reset configuration";
				}
			} else {
				oResult.ErrorCode = oLogoutResult.ErrorCode;
				oResult.ErrorMessage = oLogoutResult.ErrorMessage;
			}

			Logger.Trace ("[SessionModel:ExecuteLogout] oResult=" + oResult);

			return oResult;
		}

		/// <summary>
		/// The callback sets Success for any response that ServiceInvoker treats as successful. The
		/// payload's contents are not checked. Exceptions are logged and swallowed.
		/// </summary>
		protected async Task<ExecuteResult<LogoutResponsePayload>> ExecuteLogoutService (long lSessionId)
		{
			var oResult = new ExecuteResult<LogoutResponsePayload> ();

			Logger.Trace ("[SessionModel:ExecuteLogoutService]");

			try {
				var oLogoutRequestPayload = new LogoutRequestPayload ();

				oLogoutRequestPayload.SessionID = lSessionId;

				var oServiceInvoker = new ServiceInvoker ();

				oResult = await oServiceInvoker.InvokeWebServiceMethod <
					LogoutRequest, LogoutRequestPayload, LogoutResponse, LogoutResponsePayload, LogoutService, LogoutResponsePayload
				> (oLogoutRequestPayload, oResult, async (oResponsePayload, oExecuteResult) => {
					Logger.Trace ("[SessionModel:ExecuteLogoutService] Success.");

					oExecuteResult.Success = true;
				});

				Logger.Trace ("[SessionModel:ExecuteLogoutService] Invoke complete.");
			}
			catch (Exception E) {
				Logger.Trace ("[SessionModel:ExecuteLogoutService] EXEPTION E=" + E);
			}

			Logger.Trace ("[SessionModel:ExecuteLogoutService] oResult=" + oResult);

			return oResult;
		}

		/// <summary>
		/// Runs the same local cleanup as a confirmed logout without calling the logout service.
		/// </summary>
		public async Task<bool> HostLogout ()
    	{
			var bResult = false;

			Logger.Trace ("[SessionModel:HostLogout]");

			bResult = await this.HandleLogoutSuccess ();

			return bResult;
		}

		/// <summary>
		/// Reads the SessionID before ClearSession sets it to 0, so the event text names the
		/// session that closed. Everything inside the if depends on the clear working. If the write
		/// fails, no event is recorded, no models are notified and HandledLoginSuccess stays true.
		/// </summary>
		protected virtual async Task<bool> HandleLogoutSuccess ()
		{
			var bSuccess = false;

			long lSessionID = await this.GetConfigurationValue<long> ("SessionID");
			
			// This is an assignment, not a comparison: bSuccess takes ClearSession's result and
			// the branch is tested on that value.
			if (bSuccess = await this.ClearSession ()) {
				Logger.Trace ("[SessionModel:HandleLogoutSuccess] Record AppEvent");

				var oAppEventModel = new AppEventModel ();
				await oAppEventModel.Add (
 					"Logout",
					"Closed SessionID=" + lSessionID,
					AppEventCategoryType.Session, 
					AppEventPriorityType.Informative);

				Logger.Trace ("[SessionModel:HandleLogoutSuccess] Publish Logout");

				var oSessionEventMessage = new SessionEventMessage ();
				oSessionEventMessage.SessionEvent = SessionEvent.Logout;
				oSessionEventMessage.PublishAsync ();

				// Patrol, property and violation models are notified in that order, each awaited
				// before the next.
				var oPatrolModel = new PatrolModel ();
				await oPatrolModel.SessionClosed ();

				var oPropertyModel = new PropertyModel ();
				await oPropertyModel.SessionClosed ();

				var oViolationModel = new ViolationModel ();
				await oViolationModel.SessionClosed ();

				// Hook the next sign-in to allow this to happen
				SessionModel.HandledLoginSuccess = false;
			}

			Logger.Trace ("[SessionModel:HandleLogoutSuccess] bSuccess=" + bSuccess);
			return bSuccess;
		}

		/// <summary>
		/// Logout is allowed only when the outbox resolves and reports exactly zero pending items.
		/// If the outbox model cannot be resolved, the answer is false.
		/// </summary>
		public async Task<bool> CheckLogout ()
		{
			var bCanLogout = false;

			Logger.Trace ("[SessionModel:CheckLogout]");

			var oOutboxBackgroundModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel> ();

			if (oOutboxBackgroundModel != null) {
				int iPendingCount = await oOutboxBackgroundModel.GetPendingCount ();

				Logger.Trace ("[SessionModel:CheckLogout] iPendingCount=" + iPendingCount);

				if (iPendingCount == 0) {
					bCanLogout = true;
				}
			}

			Logger.Trace ("[SessionModel:CheckLgout] bCanLogout=" + bCanLogout);

			return bCanLogout;
		}
    
		/// <summary>
		/// Ends the session locally by setting SessionID to 0. Every check here treats a value of
		/// zero or below as no session. No other configuration values are removed.
		/// </summary>
		public async Task<bool> ClearSession ()
    	{
			var bSuccess = false;

			Logger.Trace ("[SessionModel:ClearSession]");

			bSuccess = await this.SetConfigurationValue<long> ("SessionID", 0);

			Logger.Trace ("[SessionModel:ClearSession] bSuccess=" + bSuccess);

			return bSuccess;
		}

		/// <summary>
		/// Returns the CompanyID saved by SaveGeneralConfiguration. It is not cleared at logout, so
		/// it keeps the last session's value.
		/// </summary>
		public async Task<int> GetCompanyID ()
		{
			var iCompanyID = 0;

			iCompanyID = await this.GetConfigurationValue<int> ("CompanyID");

			Logger.Trace ("[SessionModel:GetCompanyID] iCompanyID=" + iCompanyID);

			return iCompanyID;
		}

		#endregion

	}
}
