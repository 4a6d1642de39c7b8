/*
 * Posts a JSON-serialized request to a URL built from two segments and turns the reply into a
 * typed response. ExecuteAsync serializes the request, creates a client, applies timeout, optional
 * Basic authentication and extra headers, posts, and deserializes the body only when the reply
 * counts as valid. Each step goes through a protected virtual hook, so subclasses can change
 * settings, headers, body or validity without touching the flow. Execute wraps ExecuteAsync for
 * callers that want a callback. Segments, credentials and Request are instance state read at call
 * time, so set them before executing.
 */
#region Required Namespaces

using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Models;
using BririDex.Shared.Core.Utilities;
using System.Net;
using ModernHttpClient;
using Newtonsoft.Json;
using BririDex.Shared.Core.Constants;
using BririDex.Shared.Core.Settings;

#endregion

namespace BririDex.Shared.Core.WebServices {
	/// <summary>
	///     Directly connect to services via HttpClient
	/// </summary>
	public abstract class BaseService
	{
		#region Private Construtor
		/// <summary>
		/// Sets the defaults every instance starts from: empty segments and credentials, POST, no
		/// authentication and no request. Being private, it runs only by chaining from the public
		/// constructor.
		/// </summary>
		private BaseService() {
			Logger.Trace("[BaseService:BaseService:1]");

			ServiceUrlSegment = string.Empty;
			MethodUrlSegment = string.Empty;
			OperationType = OperationType.Post;
			AuthenticationType = AuthenticationType.None;

			Username = string.Empty;
			Password = string.Empty;

			Request = null;
			UseModernHttpClient = true;
		}
		#endregion

		#region Constructors

		/// <summary>
		/// The chained constructor applies the defaults first, then the segments and default
		/// request given here replace them.
		/// </summary>
		public BaseService(string sServiceUrlSegment, string sMethodUrlSegment, BaseRequest oRequest)
			: this() {
			Logger.Trace("[BaseService:BaseService:2]");

			ServiceUrlSegment = sServiceUrlSegment;
			MethodUrlSegment = sMethodUrlSegment;
			Request = oRequest;
		}
		#endregion

		#region Properties

		public string ServiceUrlSegment { get; set; }

		public string MethodUrlSegment { get; set; }

		public string FullUrl {
			// The two segments are joined with no separator, so the service segment must carry any
			// trailing slash. The server-host setting, when set, replaces scheme and host.
			get { return new SettingsManager().ApplyServerHost(ServiceUrlSegment + MethodUrlSegment); }
		}

		public OperationType OperationType { get; set; }

		public AuthenticationType AuthenticationType { get; set; }

		public string Username { get; set; }

		public string Password { get; set; }

		public BaseRequest Request { get; set; }

		public bool UseModernHttpClient { get; set; }

		public TransactionMetaData TransactionMetaData { get; protected set; }
		#endregion

    #region Methods
		public bool Execute<T>(Action<T> oCallback) where T : BaseResponse, new() {
			Logger.Trace("[BaseService:Execute<T>:2]");

			return Execute(Request, oCallback);
		}

		public bool Execute<T>(BaseRequest oRequest, Action<T> oCallback) where T : BaseResponse, new() {
			var bSuccess = true;
			Logger.Trace("[BaseService:Execute<T>]");

			// Runs the request on a pool thread and returns true at once. The result therefore
			// never reflects the outcome. The callback runs on the pool thread and receives null
			// when the reply was invalid or the call failed.
			ThreadPool.QueueUserWorkItem(async cb => {
				Logger.Trace("[BaseService:Execute<T>] Execute the service on separate thread");
				T oServiceResponse = default(T);
				try {
					oServiceResponse = await ExecuteAsync<T>(oRequest);
				}
				catch (Exception ex) {
					Logger.Trace("[BaseService:Execute<T>] Service call failed: " + ex);
				}

				if(oCallback != null) {
					Logger.Trace("[BaseService:Execute<T>] Invoke the callback");
					oCallback(oServiceResponse);
				}
			});

			return bSuccess;
		}

		/// <summary>
		/// Task form of the call using the Request property; HTTP, timeout and JSON exceptions
		/// reach the awaiting caller.
		/// </summary>
		public virtual async Task<T> ExecuteAsync<T>() where T : BaseResponse, new() {
			Logger.Trace("[BaseService:ExecuteAsync<T>:2]");

			return await ExecuteAsync<T>(Request);
		}


		/// <summary>
		/// Returns null (the default of a class type) when the reply fails SetResponseIsValid;
		/// failures are thrown rather than turned into null.
		/// </summary>
		public virtual async Task<T> ExecuteAsync<T>(BaseRequest oRequest) where T : BaseResponse, new() {
			Logger.Trace("[BaseService:ExecuteAsync<T>:3]");

			bool bValid;
			string sServiceHttpResponse;
			HttpStatusCode oResponseStatus = HttpStatusCode.OK;
			T oServiceResponse = default(T);

			bValid = true;

			if (bValid) {
				JsonSerializerSettings oJsonSerializerSettings = await SetRequestJsonSerializationSettings();

				string sRequestJSON = JsonUtilities.SerializeObject(oRequest, oJsonSerializerSettings);
			    // Path.Combine with one argument returns it unchanged, so this is FullUrl for
			    // logging; the post reads FullUrl again.
			    var sAbsoluteURL = System.IO.Path.Combine(FullUrl);

			    Logger.Trace("[BaseService:ExecuteAsync] FullUrl=" + sAbsoluteURL);
				Logger.Trace("[BaseService:ExecuteAsync] Request=" + oRequest);

				using (HttpClient oHttpClient = new HttpClient(new NativeMessageHandler())) {
					// The timeout is set before any request is sent, since HttpClient rejects
					// changes afterwards; the default hook gives 30 seconds.
					oHttpClient.Timeout = await SetRequestTimeout();

					// With any type other than Basic, no Authorization header is set here.
					if (AuthenticationType == AuthenticationType.Basic) {
						Logger.Trace("[BaseService:ExecuteAsync] HTTP Basic");

						oHttpClient.DefaultRequestHeaders.Authorization = await SetRequestAuthenticationHeader();
					}

					// Runs after the Authorization header is set, so an override can add headers
					// or replace that one.
					await SetRequestHeaders(oHttpClient.DefaultRequestHeaders);

                    using (HttpResponseMessage oHttpResponseMessage = await oHttpClient.PostAsync(FullUrl, await SetRequestPostContent(sRequestJSON))) {
	                    bool bIsValid = await SetResponseIsValid(oHttpResponseMessage);
						oResponseStatus = oHttpResponseMessage.StatusCode;
						// The body is read even for an invalid reply so it can be dumped in
						// developer or debug mode.
						sServiceHttpResponse = await oHttpResponseMessage.Content.ReadAsStringAsync();

						if (AppConstants.DeveloperMode || AppConstants.DebugMode)
							DumpJSON(sServiceHttpResponse);

						// When invalid, the result stays default(T), which is null because T is a
						// BaseResponse class.
						if (bIsValid) {
							JsonSerializerSettings oJsonDeserializerSettings =
								await SetResponseJsonDeserializationSettings();

							oServiceResponse = JsonUtilities.DeserializeObject<T>(sServiceHttpResponse,
								oJsonDeserializerSettings);
						}
					}
				}
			}
		
			Logger.Trace("[BaseService:ExecuteAsync] oServiceResponse=" + oServiceResponse);
			Logger.Trace("[BaseService:ExecuteAsync] oServiceResponse.Status=" + oResponseStatus);

			return oServiceResponse;
		}

		protected virtual async Task<AuthenticationHeaderValue> SetRequestAuthenticationHeader() {
			Logger.Trace("[BaseService:SetRequestAuthenticationHeader]");
			AuthenticationHeaderValue oAuthenticationHeaderValue = null;

			// Credentials are joined as Username:Password, ASCII-encoded, then Base64-encoded; for
			// example ab and cd give ab:cd and the value YWI6Y2Q=.
			if (AuthenticationType == AuthenticationType.Basic) {
				Logger.Trace("[BaseService:SetRequestAuthenticationHeader] HTTP Basic");
				oAuthenticationHeaderValue = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic",
					Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", Username, Password))));
			}

			return oAuthenticationHeaderValue;
		}

		protected virtual async Task SetRequestHeaders(HttpRequestHeaders oRequestHeaders) {
		}

		protected virtual async Task<TimeSpan> SetRequestTimeout() {
			return TimeSpan.FromSeconds(30);
		}

		protected virtual async Task<StringContent> SetRequestPostContent(string sRequestJSON) {
			return new StringContent(sRequestJSON, Encoding.UTF8, "application/json");
		}

		/// <summary>
		/// A null result is passed as-is to JsonUtilities; override to supply settings. The
		/// response hook below works the same way.
		/// </summary>
		protected virtual async Task<JsonSerializerSettings> SetRequestJsonSerializationSettings() {
			return null;
		}

		protected virtual async Task<JsonSerializerSettings> SetResponseJsonDeserializationSettings() {
			return null;
		}

		/// <summary>
		/// Valid only for a non-null reply whose status code is in the 200–299 range.
		/// </summary>
		protected virtual async Task<bool> SetResponseIsValid(HttpResponseMessage oHttpResponseMessage) {
		    bool bValid = false;
		    if (oHttpResponseMessage != null)
		    {
                bValid = oHttpResponseMessage.IsSuccessStatusCode;
            }
		    Logger.Trace("[BaseService:SetResponseIsValid] bValid=" + bValid);

			return bValid;
		}
        #endregion
    #region Debug Methods
		/// <summary>
		/// Receives the raw reply body in developer or debug mode; the base version only logs that
		/// dumping is disabled.
		/// </summary>
		public virtual void DumpJSON(string sJSON) {
		    Logger.Trace("[BaseService:DumpJSON] Disabled");
		}
    #endregion
    #region Overrides of Object

    public override string ToString() {
			return StringUtilities.GetProperties(this);
		}
    #endregion
	}
}
