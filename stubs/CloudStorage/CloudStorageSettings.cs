// Stands in for the cloud-storage library's service address: the app sets it from its server setting (pref_server_host).
using System;

namespace CloudStorage.Dropbox
{
	public static class CloudStorageSettings
	{
		private static Uri c_oBaseAddress = new Uri("http://127.0.0.1:5080/");

		/// <summary>Scheme and host (and optional path prefix) of the storage service; "/cloud/..." is appended.</summary>
		public static Uri BaseAddress
		{
			get { return c_oBaseAddress; }
			set { c_oBaseAddress = value ?? throw new ArgumentNullException(nameof(value)); }
		}

		/// <summary>Convenience for a setting value such as "http://127.0.0.1:5080".</summary>
		public static void SetBaseAddress(string sUrl)
		{
			BaseAddress = new Uri(sUrl.EndsWith("/") ? sUrl : sUrl + "/");
		}

		public static TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
	}
}
