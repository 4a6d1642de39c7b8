// Stands in for the cloud-storage library's structured file name: KIND_C<company>_S<session>[_M<master>][_J<job>][_V<violation>][_T<temp>]_D<yyyyMMddHHmmssfff>[_N<seq>].ext
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace CloudStorage.Common.FileSystem
{
	public class CloudFileName
	{
		/// <summary>
		/// File kinds. Aliases share a value: job photos (JobPicture, Image_VehiclePhoto) are SERVICE files
		/// (named with the storage job id); violation photos (VIOLATION, ViolationCitation) are VIOLATION_PICTURE files.
		/// DroidTest is a test kind (PNG); the app names signatures as VIOLATION_PICTURE files (linked to their violation).
		/// </summary>
		public enum CloudFileNameTypeEnum
		{
			SERVICE = 0,
			JobPicture = 0,
			Image_VehiclePhoto = 0,
			VIOLATION_PICTURE = 1,
			VIOLATION = 1,
			ViolationCitation = 1,
			VIOLATION_VIDEO = 2,
			DroidTest = 3,
		}

		public const string ROOT_FOLDER = "/Ranger/";
		private const string DATE_FORMAT = "yyyyMMddHHmmssfff";

		private static readonly Dictionary<CloudFileNameTypeEnum, string> c_oAbbreviations = new Dictionary<CloudFileNameTypeEnum, string>
		{
			{ CloudFileNameTypeEnum.SERVICE, "JOB" },
			{ CloudFileNameTypeEnum.VIOLATION_PICTURE, "VP" },
			{ CloudFileNameTypeEnum.VIOLATION_VIDEO, "VV" },
			{ CloudFileNameTypeEnum.DroidTest, "SIG" },
		};

		private readonly string m_sRawName;
		private string m_sExtension;

		#region Properties
		public CloudFileNameTypeEnum FileType { get; set; }
		public string CompanyId { get; set; } = string.Empty;
		public string SessionId { get; set; } = string.Empty;
		public string MasterJobId { get; set; } = string.Empty;
		public string JobId { get; set; } = string.Empty;
		public DateTime CreateDate { get; set; }
		public string Sequence { get; set; } = string.Empty;
		public string Abbreviation { get; set; } = string.Empty;
		public string ViolationId { get; set; } = string.Empty;
		public string TemporaryId { get; set; } = string.Empty;
		/// <summary>True when the name followed the structured form.</summary>
		public bool IsStructured { get; private set; }
		/// <summary>The file name (no folder).</summary>
		public string FileName { get { return getFilename(); } }
		#endregion

		#region Constructors
		public CloudFileName(CloudFileNameTypeEnum eFileType, string sCompanyId, string sSessionId, string sMasterJobId, string sJobId,
			DateTime dtCreateDate, string sSequence, string sAbbreviation, string sViolationId, string sTemporaryId)
		{
			FileType = eFileType;
			CompanyId = sCompanyId ?? string.Empty;
			SessionId = sSessionId ?? string.Empty;
			MasterJobId = sMasterJobId ?? string.Empty;
			JobId = sJobId ?? string.Empty;
			CreateDate = dtCreateDate;
			Sequence = sSequence ?? string.Empty;
			Abbreviation = string.IsNullOrEmpty(sAbbreviation) ? AbbreviationOf(eFileType) : sAbbreviation;
			ViolationId = sViolationId ?? string.Empty;
			TemporaryId = sTemporaryId ?? string.Empty;
			m_sExtension = ExtensionOf(eFileType);
			IsStructured = true;
		}

		/// <summary>Parses a file name; any folder part (local or remote) is ignored.</summary>
		public CloudFileName(string sFileName)
		{
			var sName = (sFileName ?? string.Empty).Replace('\\', '/');
			sName = sName.Substring(sName.LastIndexOf('/') + 1);
			var iQuery = sName.IndexOf('?');
			if (iQuery >= 0) sName = sName.Substring(0, iQuery);
			m_sRawName = sName;

			var iDot = sName.LastIndexOf('.');
			m_sExtension = iDot > 0 ? sName.Substring(iDot) : string.Empty;
			var asSegments = (iDot > 0 ? sName.Substring(0, iDot) : sName).Split('_');
			Abbreviation = asSegments[0];
			FileType = c_oAbbreviations.FirstOrDefault(p => string.Equals(p.Value, Abbreviation, StringComparison.OrdinalIgnoreCase)).Key;
			var bKnownKind = c_oAbbreviations.ContainsValue(Abbreviation.ToUpperInvariant());
			var bDate = false;
			foreach (var sSegment in asSegments.Skip(1))
			{
				if (sSegment.Length < 1) continue;
				var sValue = sSegment.Substring(1);
				switch (sSegment[0])
				{
					case 'C': CompanyId = sValue; break;
					case 'S': SessionId = sValue; break;
					case 'M': MasterJobId = sValue; break;
					case 'J': JobId = sValue; break;
					case 'V': ViolationId = sValue; break;
					case 'T': TemporaryId = sValue; break;
					case 'N': Sequence = sValue; break;
					case 'D':
						bDate = DateTime.TryParseExact(sValue, DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dtDate);
						CreateDate = dtDate;
						break;
				}
			}
			IsStructured = bKnownKind && bDate;
		}
		#endregion

		#region Methods
		public static string AbbreviationOf(CloudFileNameTypeEnum eFileType) => c_oAbbreviations.TryGetValue(eFileType, out var s) ? s : "JOB";

		public static string ExtensionOf(CloudFileNameTypeEnum eFileType)
		{
			switch (eFileType)
			{
				case CloudFileNameTypeEnum.VIOLATION_VIDEO: return ".mp4";
				case CloudFileNameTypeEnum.DroidTest: return ".png";
				default: return ".jpg";
			}
		}

		public string getFilename()
		{
			if (!IsStructured)
			{
				return m_sRawName ?? string.Empty;
			}
			var oBuilder = new StringBuilder(Abbreviation);
			void Add(string sPrefix, string sValue)
			{
				if (!string.IsNullOrEmpty(sValue)) oBuilder.Append('_').Append(sPrefix).Append(sValue);
			}
			Add("C", CompanyId);
			Add("S", SessionId);
			Add("M", MasterJobId);
			Add("J", JobId);
			Add("V", ViolationId);
			Add("T", TemporaryId);
			Add("D", CreateDate.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
			Add("N", Sequence);
			return oBuilder.Append(m_sExtension).ToString();
		}

		/// <summary>Remote folder of the file: "/Ranger/C&lt;company&gt;/&lt;yyyyMMdd&gt;/".</summary>
		public string getRemotePath()
		{
			if (string.IsNullOrEmpty(CompanyId))
			{
				return ROOT_FOLDER;
			}
			return ROOT_FOLDER + "C" + CompanyId + "/" + CreateDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "/";
		}

		public CloudFileNameTypeEnum getFiletype() => FileType;
		public string getSessionId() => SessionId;
		public string getViolationId() => ViolationId;
		public string getJobId() => JobId;
		public string getTemporaryId() => TemporaryId;
		public DateTime getDate() => CreateDate;

		public override string ToString() => getRemotePath() + getFilename();
		#endregion
	}
}
