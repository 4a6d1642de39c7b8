// Stands in for the back office's database: sessions, violations, patrol jobs, GPS, events, documents, pushes, cloud files (in memory).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RangerServer
{
	public class Store
	{
		/// <summary>The store of the server built last (a test reads what the app sent through it).</summary>
		public static Store Current { get; internal set; }

		public readonly object Lock = new object();
		public SeedData Seed { get; }

		public List<Session> Sessions { get; } = new List<Session>();
		public List<GpsFix> GpsFixes { get; } = new List<GpsFix>();
		public List<ViolationData> Violations { get; } = new List<ViolationData>();
		public List<ViolationChange> ViolationChanges { get; } = new List<ViolationChange>();
		public List<DocumentReference> Documents { get; } = new List<DocumentReference>();
		public List<PatrolData> PatrolJobs { get; } = new List<PatrolData>();
		public List<PatrolStatusChange> PatrolStatuses { get; } = new List<PatrolStatusChange>();
		public List<JObject> Events { get; } = new List<JObject>();
		public List<UnresolvedCall> Unresolved { get; } = new List<UnresolvedCall>();
		public List<PushMessage> Messages { get; } = new List<PushMessage>();
		public List<CloudFile> CloudFiles { get; } = new List<CloudFile>();

		private int m_iNextSessionID, m_iNextViolationID, m_iNextPatrolJobID, m_iNextTowJobID;
		// Push message ids start at the start time in ms so they never repeat across restarts
		private long m_lNextMessageID = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

		public Store(SeedData oSeed)
		{
			Seed = oSeed;
			m_iNextSessionID = oSeed.firstSessionID;
			m_iNextViolationID = oSeed.firstViolationID;
			m_iNextPatrolJobID = oSeed.firstPatrolJobID;
			m_iNextTowJobID = oSeed.firstTowJobID;
		}

		internal int NewSessionID() => m_iNextSessionID++;
		internal int NewViolationID() => m_iNextViolationID++;
		internal int NewPatrolJobID() => m_iNextPatrolJobID++;
		internal int NewTowJobID() => m_iNextTowJobID++;
		internal long NewMessageID() => m_lNextMessageID++;

		public Session OpenSession(long lID) => Sessions.FirstOrDefault(s => s.SessionID == lID && s.ClosedUtc == null);
		public ViolationData Violation(long lID) => Violations.FirstOrDefault(v => v.violationID == lID);
		public PatrolData PatrolJob(long lID) => PatrolJobs.FirstOrDefault(p => p.id == lID);

		/// <summary>A JSON snapshot of everything stored (for the admin path and for tests).</summary>
		public string ToJson()
		{
			lock (Lock)
			{
				return JsonConvert.SerializeObject(new
				{
					Sessions, GpsFixes, Violations, ViolationChanges, Documents, PatrolJobs, PatrolStatuses, Events, Unresolved, Messages,
					CloudFiles = CloudFiles.Select(f => new { f.CompanyID, f.Path, f.Size, f.UploadedUtc, f.SessionToken })
				}, Formatting.Indented, Json.Settings);
			}
		}
	}

	public class Session
	{
		public int SessionID;
		public int CompanyID;
		public string Kind;          // "USER" or "DRIVER"
		public string Username;
		public string FullName;
		public string TruckNo;
		public string DriverNo;
		public string UUID;
		public string AppVersion;
		public string ClientType;    // "PP" or "LM"
		public GpsData LoginGps;
		public DateTime CreatedUtc;
		public DateTime? ClosedUtc;
		public GpsData LogoutGps;
		public bool CloudCredentialsIssued;
	}

	public class GpsFix
	{
		public long SessionID;
		public DateTime ReceivedUtc;
		public GpsData GPS;
		public double? Latitude, Longitude;
		public int? InsideCompanyLotID;
	}

	public class ViolationChange
	{
		public long ViolationID;
		public long SessionID;
		public string Kind;          // CREATE, STATUS, UPDATE, TOW
		public string Status;
		public long TowJobStatusID;
		public long? TowJobLotID;
		public DateTime? TimeUtc;
		public string Notes;
		public GpsData GPS;
		public DateTime ReceivedUtc;
	}

	public class DocumentReference
	{
		public long? ViolationID;
		public long? StorageJobID;
		public long SessionID;
		public string Source;
		public string Path;
		public string Description;
		public string Label;
		public GpsData GPS;
		public DateTime ReceivedUtc;
	}

	public class PatrolStatusChange
	{
		public long PatrolJobID;
		public long SessionID;
		public string Status;
		public DateTime? StatusTimeUtc;
		public GpsData GPS;
		public DateTime ReceivedUtc;
	}

	public class UnresolvedCall
	{
		public string Method;
		public string Reason;
		public JObject Payload;
		public DateTime ReceivedUtc;
	}

	public class PushMessage
	{
		public long ID;
		public long SessionID;
		public string Code;
		public string Params;
		public string Text => ID + "^" + Code + (string.IsNullOrEmpty(Params) ? string.Empty : "^" + Params);
		public DateTime CreatedUtc;
		public DateTime? DeliveredUtc;
		public List<string> DeliveredTo = new List<string>();
		public DateTime? AckedUtc;
	}

	public class CloudFile
	{
		public int CompanyID;
		public string Path;
		[JsonIgnore] public byte[] Data;
		public int Size => Data?.Length ?? 0;
		public string SessionToken;
		public DateTime UploadedUtc;
	}

	/// <summary>ViolationDataObject as the app reads it.</summary>
	public class ViolationData
	{
		public int violationID, violationTypeID, patrolJobID, companyID, companyLotID, vehicleID, sessionID;
		public string username, space;
		public DateTime statusTime;
		public string category, driverNotes;
		public GpsData GPS;
		public string address1, city, state, zip;
		public string vehicleYear, vehicleColor, vehicleMake, vehicleModel, vin, license, licenseState;
		public long disallowmentRuleID;
		public string status;
		public bool warningTagRequiredFlag, userEntryFlag, preapprovalRequiredFlag, attendanceRequiredFlag;
		public string gracePeriod;
		public bool documentsAvailableFlag;
		public DateTime? warningTagTime;
		public string preapprovalUsername;
		public DateTime? preapprovalTime, lastApprovalNoticeTime;
		public string clientToken;
		public DateTime createdDate;
		public DateTime? opportunityTime;
		public string opportunityTimeCalculated;
		public DateTime? cancelledTime;
		public int towJobID, towJobStatusID;
		public string towJobStatus, towJobAssignedDriverNumber, towJobAssignedDriverName, towJobAssignedTruckNumber;
		public bool isDeleted;
		public string caseNumber;
		public DateTime? caseNumberTime;
		public string lotName, violationDescription, jobStatus, driverUsername, vehicleDescription;
		[JsonIgnore] public long? towJobLotID;
		[JsonIgnore] public DateTime towJobStatusTime;
	}

	/// <summary>PatrolDataObject as the app reads it.</summary>
	public class PatrolData
	{
		public int id, companyID, lotID, companyLotID;
		public DateTime? createTime;
		public string jobDescription, reason, notes;
		public DateTime? scheduledDate;
		public string status, assignmentStatus, assignedUsername;
		public int? assignedSessionID;
		public bool isDeleted;
		public string physicalAddress, physicalAddress1, physicalCity, physicalState, physicalZip, physicalPhone;
		public string physicalLatitude, physicalLongitude;
		public string lotName, propertyName;
		public int acctID;
		public string accountCode, accountName;
		public bool patrolFlag;
		public int patrolPriority;
		public string zone;
		public bool parkingGarageFlag;
		public int? parkingGarageHeightFeet, parkingGarageHeightInches;
		public bool permitsRequiredFlag, lotSecurityFlag;
		public string truckEntryPreferredStreet, customerPickupPreferredLot, policeJurisdiction, policeJurisdictionPhone;
		public bool numberedSpacesFlag;
		public int? numberOfSpaces, numberOfVehicles;
		public string lotNotes;
		public bool mappingAvailableFlag;
		public string username;
	}

	public static class Json
	{
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			DateTimeZoneHandling = DateTimeZoneHandling.Utc,
			DateFormatString = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'",
			DateParseHandling = DateParseHandling.None,
		};
	}
}
