// Stands in for the ASMX JSON web services (appsessionservice, violationsService, lotService, patrolJobService, eventService, lotmasterservice).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RangerServer
{
	/// <summary>
	/// Answers the JSON web-service calls through one route per path prefix: it looks the method up
	/// in a table and runs it under the store lock, using the session, lot and violation data kept
	/// in Store. ASP.NET ASMX binds body properties to parameters by name and answers an unknown
	/// method with HTTP 500. Here the body's "req" property, or else its first object property, is
	/// the whole payload, and an unknown method or bad body still gets status 200 with an ErrorInfo
	/// number.
	/// </summary>
	public class RangerServices
	{
		#region Error codes
		public const int ERROR_NONE = 0;
		public const int ERROR_SESSION_CLOSED = -100;      // app: RangerWebServiceErrorHandler.ERROR_SESSION_CLOSED
		public const int ERROR_BAD_REQUEST = 1;
		public const int ERROR_UNKNOWN_METHOD = 2;
		public const int ERROR_LOGIN_USER = 10;
		public const int ERROR_LOGIN_DRIVER = 11;
		public const int ERROR_LOGIN_TYPE = 12;
		public const int ERROR_UNKNOWN_LOT = 20;
		public const int ERROR_UNKNOWN_VIOLATION_TYPE = 21;
		public const int ERROR_DUPLICATE_VIOLATION = 30;   // app: duplicate clientToken, treated as success
		public const int ERROR_STATUS_CHANGE = 32;
		public const int ERROR_TOW_STATUS_CHANGE = 33;
		public const int ERROR_TOW_NOT_DRIVER = 34;
		public const int ERROR_DOCUMENT_EXISTS = 35;       // app: "document already exists" treated as success
		public const int ERROR_UNKNOWN_PATROL_JOB = 40;
		public const int ERROR_PATROL_NOT_ASSIGNED = 41;
		public const int ERROR_PATROL_STATUS = 42;
		#endregion

		private readonly Store m_oStore;
		private readonly PushHub m_oHub;
		private readonly Dictionary<string, Func<JObject, JObject>> m_oMethods;

		private static readonly Dictionary<long, string> c_oTowStatusNames = new Dictionary<long, string>
		{
			{ 0, "None" }, { 1002, "Enroute" }, { 1003, "Arrived" }, { 1005, "Hooked" }, { 1018, "Dropped" },
			{ 1019, "Pricing" }, { 1007, "Clear" }, { 1006, "Quick Clear" }
		};
		private static readonly Dictionary<long, long[]> c_oTowTransitions = new Dictionary<long, long[]>
		{
			{ 0, new long[] { 1005 } }, { 1005, new long[] { 1018, 1006 } }, { 1018, new long[] { 1006 } }
		};
		private static readonly Dictionary<string, string[]> c_oViolationTransitions = new Dictionary<string, string[]>
		{
			{ "NEW", new[] { "INFRACTION", "OPPORTUN", "WAITING", "TAGGED", "FIXED", "MISSING", "CANCELLED" } },
			{ "INFRACTION", new[] { "FIXED", "MISSING", "TAGGED" } },
			{ "OPPORTUN", new[] { "FIXED", "MISSING", "VALIDATED" } },
			{ "WAITING", new[] { "FIXED", "MISSING" } },
			{ "VALIDATED", new[] { "FIXED" } },
		};
		private static readonly Dictionary<string, string[]> c_oPatrolTransitions = new Dictionary<string, string[]>
		{
			{ "ASSIGNED", new[] { "ENROUTE", "ARRIVED", "@ARRIVED", "@DEPARTED", "CLEAR", "UNASSIGNED" } },
			{ "ENROUTE", new[] { "ARRIVED", "@ARRIVED", "@DEPARTED", "CLEAR", "UNASSIGNED" } },
			{ "@ARRIVED", new[] { "ARRIVED", "@DEPARTED", "CLEAR", "UNASSIGNED" } },
			{ "ARRIVED", new[] { "@ARRIVED", "@DEPARTED", "CLEAR", "UNASSIGNED" } },
			{ "@DEPARTED", new[] { "@ARRIVED", "ARRIVED", "CLEAR", "UNASSIGNED" } },
		};

		public RangerServices(Store oStore, PushHub oHub)
		{
			m_oStore = oStore;
			m_oHub = oHub;
			m_oMethods = new Dictionary<string, Func<JObject, JObject>>(StringComparer.OrdinalIgnoreCase)
			{
				{ "appsessionservice/login", Login },
				{ "appsessionservice/getConfiguration", GetConfiguration },
				{ "appsessionservice/logout", Logout },
				{ "appsessionservice/handleGPS", HandleGps },
				{ "violationsService/save", SaveViolation },
				{ "violationsService/saveStatus", SaveViolationStatus },
				{ "violationsService/update", UpdateViolation },
				{ "violationsService/getViolationByID", GetViolationByID },
				{ "violationsService/handleTowJobStatus", HandleTowJobStatus },
				{ "violationsService/saveDocumentReference", SaveDocumentReference },
				{ "lotService/listDeviceConfigByLot", ListDeviceConfigByLot },
				{ "lotService/listLotsAndPropertiesByCompany", ListLotsAndPropertiesByCompany },
				{ "patrolJobService/getByID", GetPatrolJobByID },
				{ "patrolJobService/saveStatus", SavePatrolStatus },
				{ "patrolJobService/saveFromSession", SaveFromSession },
				{ "eventService/logRangerEvent", LogRangerEvent },
				{ "lotmasterservice/listVehicleMakesAndModels", ListVehicleMakesAndModels },
				{ "lotmasterservice/saveCloudDocumentReference", SaveCloudDocumentReference },
			};
		}

		#region Routing and envelopes
		public void Map(WebApplication oApp)
		{
			oApp.MapPost("/pp/{service}.asmx/{method}", (HttpContext c, string service, string method) => Handle(c, service, method));
			oApp.MapPost("/trackerws/{service}.asmx/{method}", (HttpContext c, string service, string method) => Handle(c, service, method));
		}

		/// <summary>
		/// The Content-Type header is never checked, whereas ASP.NET ASMX answers in JSON only to
		/// requests sent as application/json.
		/// </summary>
		private async Task Handle(HttpContext oContext, string sService, string sMethod)
		{
			string sBody;
			using (var oReader = new StreamReader(oContext.Request.Body))
			{
				sBody = await oReader.ReadToEndAsync();
			}
			JObject oReply;
			if (!m_oMethods.TryGetValue(sService + "/" + sMethod, out var fMethod))
			{
				oReply = Error(ERROR_UNKNOWN_METHOD, "Unknown method " + sService + ".asmx/" + sMethod);
			}
			else
			{
				JObject oPayload = null;
				try
				{
					using var oJsonReader = new JsonTextReader(new StringReader(sBody)) { DateParseHandling = DateParseHandling.None };
					var oBody = JObject.Load(oJsonReader);
					// the one wrapper property ("req", "listVehicleMakesAndModelsRequest", ...) holds the payload
					oPayload = (oBody.GetValue("req", StringComparison.OrdinalIgnoreCase) as JObject)
						?? oBody.Properties().Select(p => p.Value).OfType<JObject>().FirstOrDefault();
				}
				catch (JsonException)
				{
				}
				if (oPayload == null)
				{
					oReply = Error(ERROR_BAD_REQUEST, "The request body is not {\"req\": {...}}");
				}
				else
				{
					lock (m_oStore.Lock)
					{
						oReply = fMethod(oPayload);
					}
				}
			}
			oContext.Response.ContentType = "application/json; charset=utf-8";
			await oContext.Response.WriteAsync(new JObject { ["d"] = oReply }.ToString(Formatting.None));
		}

		private static JObject Reply(int iNumber, string sDescription, object oFields)
		{
			// Every reply carries this same fixed __type, whereas ASMX writes the full name of the
			// .NET type each method returns.
			var oD = new JObject { ["__type"] = "RangerServer.Reply" };
			if (oFields != null)
			{
				foreach (var oProperty in JObject.FromObject(oFields, JsonSerializer.Create(Json.Settings)).Properties())
				{
					oD[oProperty.Name] = oProperty.Value;
				}
			}
			oD["ErrorInfo"] = new JObject { ["Number"] = iNumber, ["Description"] = sDescription ?? string.Empty };
			return oD;
		}
		private static JObject Ok(object oFields = null) => Reply(ERROR_NONE, string.Empty, oFields);
		private static JObject Error(int iNumber, string sDescription, object oFields = null) => Reply(iNumber, sDescription, oFields);
		private static JObject SessionClosed() => Error(ERROR_SESSION_CLOSED, "The session is closed or unknown. Please log in again.");
		#endregion

		#region Payload readers
		private static JToken Get(JObject o, string sName) => o.GetValue(sName, StringComparison.OrdinalIgnoreCase);
		private static string Str(JObject o, string sName)
		{
			var oToken = Get(o, sName);
			return oToken == null || oToken.Type == JTokenType.Null ? null : oToken.ToString();
		}
		private static long? LongN(JObject o, string sName) => long.TryParse(Str(o, sName), out var l) ? l : (long?)null;
		private static long Long(JObject o, string sName, long lDefault = 0) => LongN(o, sName) ?? lDefault;
		private static bool Bool(JObject o, string sName) => bool.TryParse(Str(o, sName), out var b) && b;
		private static DateTime? Date(JObject o, string sName) => WireDate.ParseUtc(Str(o, sName));
		private static GpsData Gps(JObject o, string sName) => (Get(o, sName) as JObject)?.ToObject<GpsData>() ?? new GpsData();
		private static JObject Obj(JObject o, string sName) => Get(o, sName) as JObject ?? new JObject();
		#endregion

		#region appsessionservice
		private JObject Login(JObject p)
		{
			var sType = Str(p, "Type") ?? "PP";
			if (sType != "PP" && sType != "LM")
			{
				return Error(ERROR_LOGIN_TYPE, "Unknown client type '" + sType + "'.");
			}
			var sUsername = Str(p, "Username") ?? string.Empty;
			var sTcID = Str(p, "TcID") ?? string.Empty;
			var oSession = new Session
			{
				UUID = Str(p, "UUID"), AppVersion = Str(p, "AppVersion"), ClientType = sType,
				LoginGps = Gps(p, "Gps"), CreatedUtc = DateTime.UtcNow
			};
			if (sUsername.Length > 0)
			{
				var sPassword = RangerCrypto.TryDecryptFromString(Str(p, "Password"));
				var oMatch = m_oStore.Seed.companies
					.SelectMany(c => c.users.Select(u => (c, u)))
					.FirstOrDefault(x => string.Equals(x.u.username, sUsername, StringComparison.OrdinalIgnoreCase) && sPassword != null && x.u.password == sPassword);
				if (oMatch.u == null)
				{
					return Error(ERROR_LOGIN_USER, "Invalid user name or password.");
				}
				oSession.Kind = "USER";
				oSession.CompanyID = oMatch.c.id;
				oSession.Username = oMatch.u.username;
				oSession.FullName = oMatch.u.fullName;
			}
			else
			{
				var oCompany = m_oStore.Seed.companies.FirstOrDefault(c => string.Equals(c.code, sTcID, StringComparison.OrdinalIgnoreCase) || c.id.ToString() == sTcID);
				var oDriver = oCompany?.drivers.FirstOrDefault(d =>
					string.Equals(d.truckNo, Str(p, "TruckNo"), StringComparison.OrdinalIgnoreCase) &&
					string.Equals(d.driverNo, Str(p, "DriverNo"), StringComparison.OrdinalIgnoreCase) &&
					d.pin == Str(p, "Pin"));
				if (oDriver == null)
				{
					return Error(ERROR_LOGIN_DRIVER, "Invalid company, truck number, driver number or PIN.");
				}
				oSession.Kind = "DRIVER";
				oSession.CompanyID = oCompany.id;
				oSession.Username = oDriver.driverNo;
				oSession.FullName = oDriver.name;
				oSession.TruckNo = oDriver.truckNo;
				oSession.DriverNo = oDriver.driverNo;
			}
			oSession.SessionID = m_oStore.NewSessionID();
			m_oStore.Sessions.Add(oSession);
			var oCompanyOfSession = m_oStore.Seed.FindCompany(oSession.CompanyID);
			return Ok(new
			{
				Username = oSession.Username,
				SessionID = oSession.SessionID.ToString(),
				UUID = oSession.UUID,
				TcID = oCompanyOfSession.id.ToString(),
				TcName = oCompanyOfSession.name
			});
		}

		private JObject GetConfiguration(JObject p)
		{
			var oSession = m_oStore.OpenSession(Long(p, "SessionID"));
			if (oSession == null) return SessionClosed();
			var oCompany = m_oStore.Seed.FindCompany(oSession.CompanyID);
			oSession.CloudCredentialsIssued = true;
			return Ok(new
			{
				Configuration = new
				{
					SessionID = oSession.SessionID,
					CompanyID = oCompany.id,
					CommMode = "SIGNALR",
					SignatureTerms = oCompany.signatureTerms ?? string.Empty,
					CloudStorageConfig = new
					{
						Type = oCompany.cloud.type,
						Key = RangerCrypto.EncryptToString(oCompany.cloud.token),
						Secret = RangerCrypto.EncryptToString(oCompany.cloud.secret)
					},
					Lots = oCompany.impoundLots.Select(l => new { ID = l.id, Description = l.description }).ToList()
				}
			});
		}

		private JObject Logout(JObject p)
		{
			var oSession = m_oStore.OpenSession(Long(p, "SessionID"));
			if (oSession == null) return SessionClosed();
			oSession.ClosedUtc = DateTime.UtcNow;
			oSession.LogoutGps = Gps(p, "GPS");
			// release the session's open patrol assignments
			foreach (var oJob in m_oStore.PatrolJobs.Where(j => j.assignedSessionID == oSession.SessionID && j.status != "CLEAR"))
			{
				oJob.assignedSessionID = null;
				oJob.assignedUsername = null;
				oJob.assignmentStatus = "UNASSIGNED";
				oJob.status = "UNASSIGNED";
			}
			m_oHub.DropSession(oSession.SessionID);
			return Ok();
		}

		private JObject HandleGps(JObject p)
		{
			var oSession = m_oStore.OpenSession(Long(p, "SessionID"));
			if (oSession == null) return SessionClosed();
			var oGps = Gps(p, "GPS");
			var oFix = new GpsFix { SessionID = oSession.SessionID, ReceivedUtc = DateTime.UtcNow, GPS = oGps, Latitude = oGps.Lat, Longitude = oGps.Lon };
			if (oFix.Latitude.HasValue && oFix.Longitude.HasValue)
			{
				var oInside = m_oStore.Seed.AllLots().FirstOrDefault(x => x.oCompany.id == oSession.CompanyID &&
					OtaCoordinate.DistanceMeters(x.oLot.latitude, x.oLot.longitude, oFix.Latitude.Value, oFix.Longitude.Value) <= x.oLot.radiusMeters);
				oFix.InsideCompanyLotID = oInside.oLot?.companyLotID;
			}
			m_oStore.GpsFixes.Add(oFix);
			return Ok();
		}
		#endregion

		#region violationsService
		private static object Context(ViolationData v) => new
		{
			ID = (long)v.violationID, Status = v.status, StatusTime = (DateTime?)v.statusTime, TowJobID = v.towJobID,
			WarningTagRequiredFlag = v.warningTagRequiredFlag, PreapprovalRequiredFlag = v.preapprovalRequiredFlag
		};

		private JObject Unresolvable(string sMethod, JObject p, string sReason)
		{
			// The device cannot resolve the id it sent (e.g. changed while it had only an offline id);
			// record it and answer 0 so the device's outbox is not blocked for good.
			m_oStore.Unresolved.Add(new UnresolvedCall { Method = sMethod, Reason = sReason, Payload = p, ReceivedUtc = DateTime.UtcNow });
			return Ok(new { Display = new[] { sReason + " The call was recorded as unresolved." } });
		}

		private JObject SaveViolation(JObject p)
		{
			var oSession = m_oStore.OpenSession(Long(p, "sessionID"));
			if (oSession == null) return SessionClosed();
			var sToken = Str(p, "clientToken");
			if (!string.IsNullOrEmpty(sToken) && m_oStore.Violations.Any(v => v.clientToken == sToken))
			{
				return Error(ERROR_DUPLICATE_VIOLATION, "Duplicate violation (client token " + sToken + " already saved).");
			}
			var (oCompany, oProperty, oLot) = m_oStore.Seed.FindLot(Long(p, "companyLotID"));
			if (oLot == null || oCompany.id != oSession.CompanyID)
			{
				return Error(ERROR_UNKNOWN_LOT, "Unknown lot " + Long(p, "companyLotID") + ".");
			}
			var oType = oCompany.violationTypes.FirstOrDefault(t => t.id == Long(p, "violationTypeID") && oLot.violationTypes.Contains(t.id));
			if (oType == null)
			{
				return Error(ERROR_UNKNOWN_VIOLATION_TYPE, "Violation type " + Long(p, "violationTypeID") + " is not enabled for lot " + oLot.name + ".");
			}
			var dtNow = DateTime.UtcNow;
			var v = new ViolationData
			{
				violationID = m_oStore.NewViolationID(),
				violationTypeID = oType.id,
				patrolJobID = (int)Long(p, "patrolJobID", -1),
				companyID = oCompany.id,
				companyLotID = oLot.companyLotID,
				vehicleID = (int)(LongN(p, "vehicleID") ?? 0),
				sessionID = oSession.SessionID,
				username = oSession.Username,
				space = Str(p, "space") ?? string.Empty,
				statusTime = Date(p, "statusTime") ?? dtNow,
				category = Str(p, "category") ?? oType.category,
				driverNotes = Str(p, "driverNotes") ?? string.Empty,
				GPS = Gps(p, "GPS"),
				address1 = oLot.address1, city = oProperty.city, state = oProperty.state, zip = oProperty.zip,
				vehicleYear = Str(p, "vehicleYear"), vehicleColor = Str(p, "vehicleColor"), vehicleMake = Str(p, "vehicleMake"),
				vehicleModel = Str(p, "vehicleModel"), vin = Str(p, "vin"), license = Str(p, "license"), licenseState = Str(p, "licenseState"),
				status = oType.initialStatus,
				warningTagRequiredFlag = oType.warningTagRequired,
				userEntryFlag = true,
				gracePeriod = string.Empty,
				clientToken = sToken,
				createdDate = dtNow,
				opportunityTime = oType.initialStatus == "OPPORTUN" ? dtNow : (DateTime?)null,
				towJobStatus = c_oTowStatusNames[0],
				lotName = oLot.name,
				violationDescription = oType.description,
				jobStatus = string.Empty,
				driverUsername = oSession.Username,
			};
			v.vehicleDescription = string.Join(" ", new[] { v.vehicleYear, v.vehicleColor, v.vehicleMake, v.vehicleModel }.Where(s => !string.IsNullOrEmpty(s)));
			m_oStore.Violations.Add(v);
			m_oStore.ViolationChanges.Add(new ViolationChange { ViolationID = v.violationID, SessionID = oSession.SessionID, Kind = "CREATE", Status = v.status, TimeUtc = v.statusTime, Notes = v.driverNotes, GPS = v.GPS, ReceivedUtc = dtNow });
			PushViolationUpdated(v, oSession.SessionID);
			return Ok(new { Context = Context(v), Display = new[] { "Violation " + v.violationID + " created (" + v.status + ")." } });
		}

		private JObject SaveViolationStatus(JObject p)
		{
			var oSession = m_oStore.OpenSession(Long(p, "sessionID"));
			if (oSession == null) return SessionClosed();
			var v = m_oStore.Violation(Long(p, "violationID"));
			if (v == null) return Unresolvable("violationsService/saveStatus", p, "Violation " + Long(p, "violationID") + " is not known.");
			var sStatus = (Str(p, "status") ?? string.Empty).ToUpperInvariant();
			var dtTime = Date(p, "statusTime") ?? DateTime.UtcNow;
			if (sStatus != v.status)
			{
				if (!c_oViolationTransitions.TryGetValue(v.status, out var asNext) || !asNext.Contains(sStatus))
				{
					return Error(ERROR_STATUS_CHANGE, "A violation in status " + v.status + " cannot change to " + sStatus + ".", new { Context = Context(v), Display = new string[0] });
				}
				v.status = sStatus;
				v.statusTime = dtTime;
				if (sStatus == "TAGGED") v.warningTagTime = dtTime;
				if (Str(p, "driverNotes") != null) v.driverNotes = Str(p, "driverNotes");
				m_oStore.ViolationChanges.Add(new ViolationChange { ViolationID = v.violationID, SessionID = oSession.SessionID, Kind = "STATUS", Status = sStatus, TimeUtc = dtTime, Notes = Str(p, "driverNotes"), GPS = Gps(p, "GPS"), ReceivedUtc = DateTime.UtcNow });
				PushViolationUpdated(v, oSession.SessionID);
			}
			return Ok(new { Context = Context(v), Display = new[] { "Violation " + v.violationID + " is " + v.status + "." } });
		}

		private JObject UpdateViolation(JObject p)
		{
			var v = m_oStore.Violation(Long(p, "violationID"));
			if (v == null) return Unresolvable("violationsService/update", p, "Violation " + Long(p, "violationID") + " is not known.");
			string Take(string sName, string sOld) => Str(p, sName) ?? sOld;
			v.vehicleYear = Take("vehicleYear", v.vehicleYear);
			v.vehicleColor = Take("vehicleColor", v.vehicleColor);
			v.vehicleMake = Take("vehicleMake", v.vehicleMake);
			v.vehicleModel = Take("vehicleModel", v.vehicleModel);
			v.vin = Take("vin", v.vin);
			v.license = Take("license", v.license);
			v.licenseState = Take("licenseState", v.licenseState);
			v.space = Take("space", v.space);
			v.driverNotes = Take("driverNotes", v.driverNotes);
			var sCase = Str(p, "caseNumber");
			if (sCase != null && sCase != v.caseNumber)
			{
				v.caseNumber = sCase;
				v.caseNumberTime = DateTime.UtcNow;
			}
			v.vehicleDescription = string.Join(" ", new[] { v.vehicleYear, v.vehicleColor, v.vehicleMake, v.vehicleModel }.Where(s => !string.IsNullOrEmpty(s)));
			m_oStore.ViolationChanges.Add(new ViolationChange { ViolationID = v.violationID, SessionID = v.sessionID, Kind = "UPDATE", Status = v.status, Notes = v.driverNotes, GPS = Gps(p, "GPS"), ReceivedUtc = DateTime.UtcNow });
			PushViolationUpdated(v, null);
			return Ok(new { Context = Context(v), Display = new[] { "Violation " + v.violationID + " updated." } });
		}

		private JObject GetViolationByID(JObject p)
		{
			var v = m_oStore.Violation(Long(p, "ID"));
			return Ok(new { Violations = v == null ? new List<ViolationData>() : new List<ViolationData> { v } });
		}

		private JObject HandleTowJobStatus(JObject p)
		{
			var oSession = m_oStore.OpenSession(Long(p, "sessionID"));
			if (oSession == null) return SessionClosed();
			var v = m_oStore.Violation(Long(p, "violationID"));
			if (v == null) return Unresolvable("violationsService/handleTowJobStatus", p, "Violation " + Long(p, "violationID") + " is not known.");
			object Current() => new
			{
				Context = new { ThreadID = (long)v.towJobID, SessionID = (long)oSession.SessionID },
				Status = new { StatusID = (long)v.towJobStatusID, StatusTime = v.towJobStatusID == 0 ? DateTime.MinValue : v.towJobStatusTime }
			};
			if (oSession.Kind != "DRIVER")
			{
				return Error(ERROR_TOW_NOT_DRIVER, "Only a tow driver can change the tow status.", Current());
			}
			var lStatus = Long(p, "towJobStatusID");
			var dtTime = Date(p, "towJobStatusTime") ?? DateTime.UtcNow;
			if (lStatus != v.towJobStatusID)
			{
				if (!c_oTowTransitions.TryGetValue(v.towJobStatusID, out var alNext) || !alNext.Contains(lStatus))
				{
					return Error(ERROR_TOW_STATUS_CHANGE, "Tow status " + v.towJobStatusID + " cannot change to " + lStatus + ".", Current());
				}
				if (v.towJobID == 0)
				{
					v.towJobID = m_oStore.NewTowJobID();
					v.towJobAssignedDriverNumber = oSession.DriverNo;
					v.towJobAssignedDriverName = oSession.FullName;
					v.towJobAssignedTruckNumber = oSession.TruckNo;
				}
				v.towJobStatusID = (int)lStatus;
				v.towJobStatus = c_oTowStatusNames.TryGetValue(lStatus, out var sName) ? sName : lStatus.ToString();
				v.towJobStatusTime = dtTime;
				v.towJobLotID = LongN(p, "towJobLotID") ?? v.towJobLotID;
				v.jobStatus = v.towJobStatus;
				m_oStore.ViolationChanges.Add(new ViolationChange { ViolationID = v.violationID, SessionID = oSession.SessionID, Kind = "TOW", Status = v.status, TowJobStatusID = lStatus, TowJobLotID = LongN(p, "towJobLotID"), TimeUtc = dtTime, Notes = Str(p, "DriverNotes"), GPS = Gps(p, "GPS"), ReceivedUtc = DateTime.UtcNow });
				PushViolationUpdated(v, oSession.SessionID);
			}
			return Ok(Current());
		}

		private JObject SaveDocumentReference(JObject p)
		{
			var v = m_oStore.Violation(Long(p, "violationID"));
			if (v == null) return Unresolvable("violationsService/saveDocumentReference", p, "Violation " + Long(p, "violationID") + " is not known.");
			var sPath = Str(p, "path") ?? string.Empty;
			if (m_oStore.Documents.Any(d => d.ViolationID == v.violationID && string.Equals(d.Path, sPath, StringComparison.OrdinalIgnoreCase)))
			{
				return Error(ERROR_DOCUMENT_EXISTS, "The document already exists for violation " + v.violationID + ".", new { Context = Context(v), Display = new string[0] });
			}
			m_oStore.Documents.Add(new DocumentReference
			{
				ViolationID = v.violationID, SessionID = Long(p, "sessionID"), Source = Str(p, "location"), Path = sPath,
				Description = Str(p, "description"), Label = Str(p, "label"), GPS = Gps(p, "GPS"), ReceivedUtc = DateTime.UtcNow
			});
			v.documentsAvailableFlag = true;
			PushViolationUpdated(v, null);
			return Ok(new { Context = Context(v), Display = new[] { "Document saved for violation " + v.violationID + "." } });
		}

		/// <summary>PPVIOU to the acting session and every open session holding a patrol on the violation's lot.</summary>
		private void PushViolationUpdated(ViolationData v, long? lActingSessionID)
		{
			var oSessions = m_oStore.PatrolJobs
				.Where(j => j.companyLotID == v.companyLotID && j.assignedSessionID.HasValue && j.status != "CLEAR")
				.Select(j => (long)j.assignedSessionID.Value)
				.Concat(new[] { lActingSessionID ?? v.sessionID })
				.Where(s => m_oStore.OpenSession(s) != null)
				.Distinct();
			foreach (var lSessionID in oSessions)
			{
				m_oHub.Push(lSessionID, "PPVIOU", v.violationID.ToString());
			}
		}
		#endregion

		#region lotService
		private JObject ListDeviceConfigByLot(JObject p)
		{
			var (oCompany, _, oLot) = m_oStore.Seed.FindLot(Long(p, "ID"));
			if (oLot == null) return Error(ERROR_UNKNOWN_LOT, "Unknown lot " + Long(p, "ID") + ".", new { ViolationTypes = new object[0] });
			var asClosed = new[] { "FIXED", "MISSING", "CANCELLED" };
			var oOpen = m_oStore.Violations.Where(v => v.companyLotID == oLot.companyLotID && !v.isDeleted && !asClosed.Contains(v.status)).ToList();
			return Ok(new
			{
				ViolationTypes = oCompany.violationTypes.Where(t => oLot.violationTypes.Contains(t.id)).Select(t => new
				{
					violationTypeID = (long)t.id, companyID = oCompany.id, description = t.description, order = t.order, category = t.category,
					rulesCount = "1", lotCount = m_oStore.Seed.AllLots().Count(x => x.oLot.violationTypes.Contains(t.id)).ToString(),
					warningTagRequiredPossibly = t.warningTagRequired, isDeleted = false
				}).ToList(),
				Violations = oOpen.Where(v => v.status != "OPPORTUN").ToList(),
				Opportunities = oOpen.Where(v => v.status == "OPPORTUN").ToList()
			});
		}

		private JObject ListLotsAndPropertiesByCompany(JObject p)
		{
			var oCompany = m_oStore.Seed.FindCompany(Long(p, "id"));
			if (oCompany == null) return Ok(new { Lots = new object[0], Properties = new object[0] });
			return Ok(new
			{
				Lots = oCompany.properties.SelectMany(pr => pr.lots.Select(l => LotObject(oCompany, pr, l))).ToList(),
				Properties = oCompany.properties.Select(pr => new
				{
					__type = "PropertyDataObject", companyID = oCompany.id, physicalAddress = pr.address1 + ", " + pr.city + ", " + pr.state + " " + pr.zip,
					physicalAddress1 = pr.address1, physicalCity = pr.city, physicalState = pr.state, physicalZip = pr.zip, physicalPhone = pr.phone,
					physicalLatitude = OtaCoordinate.Latitude(pr.latitude), physicalLongitude = OtaCoordinate.Longitude(pr.longitude),
					propertyID = pr.id, propertyName = pr.name, businessUnitID = pr.businessUnitID, businessUnitName = pr.businessUnitName,
					corporationID = pr.corporationID, corporationName = pr.corporationName
				}).ToList()
			});
		}

		private static object LotObject(SeedCompany c, SeedProperty pr, SeedLot l) => new
		{
			__type = "LotDataObject", id = (long)l.id, companyID = (long)c.id, companyLotID = (long)l.companyLotID, priority = l.priority,
			name = l.name, physicalAddress = l.address1 + ", " + pr.city + ", " + pr.state + " " + pr.zip, physicalAddress1 = l.address1,
			physicalCity = pr.city, physicalState = pr.state, physicalZip = pr.zip, physicalPhone = pr.phone,
			physicalLatitude = OtaCoordinate.Latitude(l.latitude), physicalLongitude = OtaCoordinate.Longitude(l.longitude),
			acctID = l.acctID, patrolFlag = true, patrolPriority = l.priority, zone = l.zone, parkingGarageFlag = l.parkingGarage,
			parkingGarageHeightFeet = l.garageHeightFeet, parkingGarageHeightInches = l.garageHeightInches, permitsRequiredFlag = l.permitsRequired,
			policeJurisdiction = pr.city + " Police", numberOfSpaces = l.numberOfSpaces?.ToString() ?? string.Empty, notes = l.notes ?? string.Empty,
			mappingAvailableFlag = true, scheduleDaysOfWeek = "MTWTFSS", schedulePeriod = "DAILY", propertyID = pr.id, propertyName = pr.name,
			businessUnitID = pr.businessUnitID, businessUnitName = pr.businessUnitName, corporationID = pr.corporationID, corporationName = pr.corporationName
		};
		#endregion

		#region patrolJobService
		private JObject GetPatrolJobByID(JObject p)
		{
			var oJob = m_oStore.PatrolJob(Long(p, "ID"));
			if (oJob == null) return Error(ERROR_UNKNOWN_PATROL_JOB, "Unknown patrol job " + Long(p, "ID") + ".", new { PatrolJobs = new object[0] });
			return Ok(new { PatrolJobs = new[] { oJob } });
		}

		private JObject SavePatrolStatus(JObject p)
		{
			var oContext = Obj(p, "Context");
			var oStatus = Obj(p, "Status");
			var oSession = m_oStore.OpenSession(Long(oContext, "sessionID"));
			if (oSession == null) return SessionClosed();
			var oJob = m_oStore.PatrolJob(Long(oContext, "patrolJobID"));
			if (oJob == null) return Error(ERROR_UNKNOWN_PATROL_JOB, "Unknown patrol job " + Long(oContext, "patrolJobID") + ".", new { PatrolJobs = new object[0] });
			var sStatus = (Str(oStatus, "status") ?? string.Empty).ToUpperInvariant();
			var dtTime = Date(oStatus, "statusTime") ?? DateTime.UtcNow;
			if (oJob.assignedSessionID != oSession.SessionID)
			{
				// an UNASSIGNED for a job this session no longer holds is already done
				if (sStatus == "UNASSIGNED") return Ok(new { PatrolJobs = new[] { oJob } });
				return Error(ERROR_PATROL_NOT_ASSIGNED, "Patrol job " + oJob.id + " is not assigned to this session.", new { PatrolJobs = new[] { oJob } });
			}
			if (sStatus != oJob.status)
			{
				if (!c_oPatrolTransitions.TryGetValue(oJob.status, out var asNext) || !asNext.Contains(sStatus))
				{
					return Error(ERROR_PATROL_STATUS, "A patrol in status " + oJob.status + " cannot change to " + sStatus + ".", new { PatrolJobs = new[] { oJob } });
				}
				oJob.status = sStatus;
				if (sStatus == "CLEAR") oJob.assignmentStatus = "COMPLETED";
				if (sStatus == "UNASSIGNED")
				{
					oJob.assignmentStatus = "UNASSIGNED";
					oJob.assignedSessionID = null;
					oJob.assignedUsername = null;
				}
			}
			if (!m_oStore.PatrolStatuses.Any(s => s.PatrolJobID == oJob.id && s.Status == sStatus && s.StatusTimeUtc == dtTime))
			{
				m_oStore.PatrolStatuses.Add(new PatrolStatusChange { PatrolJobID = oJob.id, SessionID = oSession.SessionID, Status = sStatus, StatusTimeUtc = dtTime, GPS = Gps(p, "GPS"), ReceivedUtc = DateTime.UtcNow });
			}
			return Ok(new { PatrolJobs = new[] { oJob } });
		}

		private JObject SaveFromSession(JObject p)
		{
			var oSession = m_oStore.OpenSession(Long(p, "SessionID"));
			if (oSession == null) return SessionClosed();
			var (oCompany, oProperty, oLot) = m_oStore.Seed.FindLot(Long(p, "CompanyLotID"));
			if (oLot == null || oCompany.id != oSession.CompanyID) return Error(ERROR_UNKNOWN_LOT, "Unknown lot " + Long(p, "CompanyLotID") + ".");
			var oLots = Bool(p, "AllLotsInProperty") ? oProperty.lots : new List<SeedLot> { oLot };
			var oJobs = new List<PatrolData>();
			foreach (var l in oLots)
			{
				var oJob = m_oStore.PatrolJobs.FirstOrDefault(j => j.companyLotID == l.companyLotID && j.assignedSessionID == oSession.SessionID && j.status != "CLEAR");
				if (oJob == null)
				{
					oJob = NewPatrolJob(oCompany, oProperty, l, oSession);
					m_oStore.PatrolJobs.Add(oJob);
					m_oStore.PatrolStatuses.Add(new PatrolStatusChange { PatrolJobID = oJob.id, SessionID = oSession.SessionID, Status = "ASSIGNED", StatusTimeUtc = oJob.createTime, ReceivedUtc = DateTime.UtcNow });
				}
				oJobs.Add(oJob);
			}
			// the assignments are stored before the pushes go out
			foreach (var oJob in oJobs)
			{
				m_oHub.Push(oSession.SessionID, "PPSJA", oJob.id.ToString());
			}
			return Ok();
		}

		private PatrolData NewPatrolJob(SeedCompany c, SeedProperty pr, SeedLot l, Session s) => new PatrolData
		{
			id = m_oStore.NewPatrolJobID(), companyID = c.id, lotID = l.id, companyLotID = l.companyLotID, createTime = DateTime.UtcNow,
			jobDescription = "Patrol " + l.name, reason = "Requested by ranger", notes = string.Empty, scheduledDate = DateTime.UtcNow,
			status = "ASSIGNED", assignmentStatus = "ASSIGNED", assignedUsername = s.Username, assignedSessionID = s.SessionID,
			physicalAddress = l.address1 + ", " + pr.city + ", " + pr.state + " " + pr.zip, physicalAddress1 = l.address1,
			physicalCity = pr.city, physicalState = pr.state, physicalZip = pr.zip, physicalPhone = pr.phone,
			physicalLatitude = OtaCoordinate.Latitude(l.latitude), physicalLongitude = OtaCoordinate.Longitude(l.longitude),
			lotName = l.name, propertyName = pr.name, acctID = l.acctID, accountCode = l.accountCode, accountName = l.accountName,
			patrolFlag = true, patrolPriority = l.priority, zone = l.zone, parkingGarageFlag = l.parkingGarage,
			parkingGarageHeightFeet = l.garageHeightFeet, parkingGarageHeightInches = l.garageHeightInches, permitsRequiredFlag = l.permitsRequired,
			truckEntryPreferredStreet = string.Empty, customerPickupPreferredLot = string.Empty, policeJurisdiction = pr.city + " Police",
			policeJurisdictionPhone = string.Empty, numberOfSpaces = l.numberOfSpaces, lotNotes = l.notes ?? string.Empty,
			mappingAvailableFlag = true, username = s.Username
		};
		#endregion

		#region eventService and lotmasterservice
		private JObject LogRangerEvent(JObject p)
		{
			var oEntry = (JObject)p.DeepClone();
			oEntry["ReceivedUtc"] = DateTime.UtcNow.ToString("o");
			m_oStore.Events.Add(oEntry);
			return Ok();
		}

		private JObject ListVehicleMakesAndModels(JObject p)
		{
			if (m_oStore.OpenSession(Long(p, "SessionID", -1)) == null) return SessionClosed();
			return Ok(new
			{
				MakesAndModels = m_oStore.Seed.vehicleMakesAndModels.SelectMany(m => m.models.Select(sModel => new { Make = m.make, Model = sModel })).ToList()
			});
		}

		private JObject SaveCloudDocumentReference(JObject p)
		{
			var oSession = m_oStore.OpenSession(Long(p, "SessionID"));
			if (oSession == null) return SessionClosed();
			var sPath = Str(p, "Path") ?? string.Empty;
			var lJobID = Long(p, "JobID");
			if (!m_oStore.Documents.Any(d => d.StorageJobID == lJobID && d.ViolationID == null && string.Equals(d.Path, sPath, StringComparison.OrdinalIgnoreCase)))
			{
				m_oStore.Documents.Add(new DocumentReference
				{
					StorageJobID = lJobID, SessionID = oSession.SessionID, Source = Str(p, "Source"), Path = sPath,
					Description = Str(p, "Description"), Label = Str(p, "Label"), ReceivedUtc = DateTime.UtcNow
				});
			}
			return Ok();
		}
		#endregion
	}
}
