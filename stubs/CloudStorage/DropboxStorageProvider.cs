// Stands in for the cloud-storage library's Dropbox provider: account check, upload, list, download and thumbnails over HTTP against the server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using CloudStorage.Common.Diagnostics;
using CloudStorage.Common.FileSystem;
using CloudStorage.Dropbox;
using Newtonsoft.Json.Linq;

namespace CloudStorage.Dropbox.StorageProvider
{
	/// <summary>Thumbnail sizes (width x height) the storage service renders.</summary>
	public enum DropboxThumbnailSize
	{
		w32h32,
		w64h64,
		w128h128,
		w256h256,
		w480h320,
		w640h480,
	}

	public class DropboxStorageProvider
	{
		public const string HEADER_TOKEN = "X-Cloud-Token";
		public const string HEADER_SECRET = "X-Cloud-Secret";

		private static readonly HttpClient c_oHttpClient = new HttpClient();

		private readonly string m_sUserToken;
		private readonly string m_sUserSecret;

		public DropboxStorageProvider(string sUserToken, string sUserSecret)
		{
			m_sUserToken = sUserToken ?? string.Empty;
			m_sUserSecret = sUserSecret ?? string.Empty;
		}

		/// <summary>True once Login succeeded.</summary>
		public bool IsLoggedIn { get; private set; }

		#region Public API
		/// <summary>Checks the credentials with the storage service.</summary>
		public async Task<bool> Login()
		{
			Logger.Trace("[DropboxStorageProvider:Login]");
			var oReply = await SendAsync(HttpMethod.Get, "cloud/account", null);
			IsLoggedIn = oReply != null;
			Logger.Trace("[DropboxStorageProvider:Login] bSuccess=" + IsLoggedIn);
			return IsLoggedIn;
		}

		/// <summary>Stores the bytes at the remote path (folder + file name).</summary>
		public async Task<bool> UploadFile(string sRemotePath, byte[] abyData)
		{
			Logger.Trace("[DropboxStorageProvider:UploadFile] sRemotePath=" + sRemotePath);
			if (string.IsNullOrEmpty(sRemotePath) || abyData == null) return false;
			var oReply = await SendAsync(HttpMethod.Put, "cloud/files" + EscapePath(sRemotePath), new ByteArrayContent(abyData));
			return oReply != null;
		}

		/// <summary>The whole file, or null.</summary>
		public Task<byte[]> GetFile(CloudFileName oFileName)
		{
			Logger.Trace("[DropboxStorageProvider:GetFile] oFileName=" + oFileName);
			return SendAsync(HttpMethod.Get, "cloud/files" + EscapePath(oFileName.getRemotePath() + oFileName.getFilename()), null);
		}

		/// <summary>A JPEG thumbnail of the remote image at the given size, or null.</summary>
		public Task<byte[]> GetFileThumbnail(CloudFileName oFileName, DropboxThumbnailSize eSize)
		{
			Logger.Trace("[DropboxStorageProvider:GetFileThumbnail] oFileName=" + oFileName + " eSize=" + eSize);
			return SendAsync(HttpMethod.Get, "cloud/thumbnails" + EscapePath(oFileName.getRemotePath() + oFileName.getFilename()) + "?size=" + eSize, null);
		}

		/// <summary>Remote files whose names carry the given job / violation / temporary id (empty arguments do not filter).</summary>
		public async Task<List<CloudFileName>> ListFiles(string sJobId = null, string sViolationId = null, string sTemporaryId = null)
		{
			Logger.Trace("[DropboxStorageProvider:ListFiles] sJobId=" + sJobId + " sViolationId=" + sViolationId + " sTemporaryId=" + sTemporaryId);
			var oResult = new List<CloudFileName>();
			var sQuery = "cloud/list?job=" + Uri.EscapeDataString(sJobId ?? string.Empty)
				+ "&violation=" + Uri.EscapeDataString(sViolationId ?? string.Empty)
				+ "&temporary=" + Uri.EscapeDataString(sTemporaryId ?? string.Empty);
			var abyReply = await SendAsync(HttpMethod.Get, sQuery, null);
			if (abyReply != null)
			{
				foreach (var oEntry in JArray.Parse(System.Text.Encoding.UTF8.GetString(abyReply)))
				{
					oResult.Add(new CloudFileName((string)oEntry["path"]));
				}
			}
			Logger.Trace("[DropboxStorageProvider:ListFiles] iCount=" + oResult.Count);
			return oResult;
		}
		#endregion

		#region HTTP
		private static string EscapePath(string sPath)
		{
			var asSegments = sPath.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			return "/" + string.Join("/", asSegments.Select(Uri.EscapeDataString));
		}

		/// <summary>The reply body of a 2xx answer, else null (errors are logged, never thrown).</summary>
		private async Task<byte[]> SendAsync(HttpMethod oMethod, string sRelativeUrl, HttpContent oContent)
		{
			try
			{
				using var oRequest = new HttpRequestMessage(oMethod, new Uri(CloudStorageSettings.BaseAddress, sRelativeUrl));
				oRequest.Headers.Add(HEADER_TOKEN, m_sUserToken);
				oRequest.Headers.Add(HEADER_SECRET, m_sUserSecret);
				if (oContent != null)
				{
					oContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
					oRequest.Content = oContent;
				}
				using var oCancel = new System.Threading.CancellationTokenSource(CloudStorageSettings.Timeout);
				using var oResponse = await c_oHttpClient.SendAsync(oRequest, oCancel.Token).ConfigureAwait(false);
				var abyBody = await oResponse.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!oResponse.IsSuccessStatusCode)
				{
					Logger.Trace("[DropboxStorageProvider:SendAsync] " + oMethod + " " + sRelativeUrl + " HTTP " + (int)oResponse.StatusCode);
					return null;
				}
				return abyBody;
			}
			catch (Exception E)
			{
				Logger.Trace("[DropboxStorageProvider:SendAsync] " + oMethod + " " + sRelativeUrl + " EXCEPTION E=" + E.Message);
				return null;
			}
		}
		#endregion
	}

	/// <summary>What a loader needs: account credentials and the parts of a file name.</summary>
	public class DropNetInitializer
	{
		public string CompanyID { get; set; } = string.Empty;
		public string SessionID { get; set; } = string.Empty;
		public string Scheme { get; set; } = string.Empty;
		public string UserToken { get; set; } = string.Empty;
		public string UserSecret { get; set; } = string.Empty;
		public string JobID { get; set; } = string.Empty;
		public CloudFileName.CloudFileNameTypeEnum FileType { get; set; }
		public string ViolationID { get; set; } = string.Empty;
		public string TemporaryID { get; set; } = string.Empty;
		public DateTime Date { get; set; } = DateTime.Now;

		public override string ToString()
		{
			return "DropNetInitializer{CompanyID=" + CompanyID + ", SessionID=" + SessionID + ", Scheme=" + Scheme + ", JobID=" + JobID
				+ ", FileType=" + FileType + ", ViolationID=" + ViolationID + ", TemporaryID=" + TemporaryID + ", Date=" + Date.ToString("o") + "}";
		}
	}

	/// <summary>Names files from an initializer and uploads / lists them with the initializer's credentials.</summary>
	public class DropNetLoader
	{
		private readonly DropNetInitializer m_oInitializer;

		public DropNetLoader(DropNetInitializer oInitializer)
		{
			m_oInitializer = oInitializer ?? new DropNetInitializer();
		}

		public CloudFileName GenerateFileName()
		{
			var i = m_oInitializer;
			var oName = new CloudFileName(i.FileType, i.CompanyID, i.SessionID, string.Empty, i.JobID, i.Date, string.Empty,
				CloudFileName.AbbreviationOf(i.FileType), i.ViolationID, i.TemporaryID);
			Logger.Trace("[DropNetLoader:GenerateFileName] sFileName=" + oName.getFilename());
			return oName;
		}

		/// <summary>Uploads the bytes under the name the initializer describes (the same name GenerateFileName gives).</summary>
		public Task<bool> UploadImageToDropbox(byte[] abyImage)
		{
			var oName = GenerateFileName();
			Logger.Trace("[DropNetLoader:UploadImageToDropbox] sPath=" + oName);
			return Provider().UploadFile(oName.getRemotePath() + oName.getFilename(), abyImage);
		}

		public Task<List<CloudFileName>> ListJobFiles(string sJobId) => Provider().ListFiles(sJobId: sJobId);
		public Task<List<CloudFileName>> ListViolationFiles(string sViolationId) => Provider().ListFiles(sViolationId: sViolationId);
		public Task<List<CloudFileName>> ListTemporaryFiles(string sTemporaryId) => Provider().ListFiles(sTemporaryId: sTemporaryId);

		/// <summary>"&lt;scheme&gt;&lt;remote path without leading '/'&gt;&lt;file name&gt;", as the app's thumbnail list holds them.</summary>
		public string ToThumbnailUrl(CloudFileName oName) => m_oInitializer.Scheme + oName.getRemotePath().TrimStart('/') + oName.getFilename();

		private DropboxStorageProvider Provider() => new DropboxStorageProvider(m_oInitializer.UserToken, m_oInitializer.UserSecret);
	}
}
