/*
 * Builds Upload, Download and Log folder paths under the external storage root from the
 * CompanyShortName and AppShortName values of ApplicationInfo, each ending in a separator, and
 * creates those folders. The constructor does this first, so both CreateImageFile overloads can
 * rely on UploadFolderName being set. The one-argument overload chooses a GUID-based name in the
 * upload folder and stores it in oFile and FilePath, which IsFileSet then checks. The bitmap
 * overload writes a PNG file and leaves oFile and FilePath unchanged.
 */
using System;
using System.IO;
using Java.IO;
using Android.Graphics;
using Android.OS;

using BririDex.Shared.Core.Environment;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.FileSystem;

namespace QuameFen.Shared.Droid.FileSystem
{
	public class AndroidLocalFileSystem : ILocalFileSystem
	{
		public string UploadFolderName { get; protected set; }
		public string DownloadFolderName { get; protected set; }
		public string LogFolderName { get; protected set; }

		/// <summary>
		/// Stays null until the one-argument CreateImageFile or a caller sets it.
		/// </summary>
		private Java.IO.File m_oFile = null;
		public Java.IO.File oFile {
			get { return m_oFile; }
			set { m_oFile = value; }
		}

		private string m_sFilePath = string.Empty;
		public string FilePath {
			get { return m_sFilePath; }
			set { m_sFilePath = value; }
		}

		public AndroidLocalFileSystem ()
		{
			GenerateSpecialFolders();
		}

		public bool GenerateSpecialFolders()
		{
			bool bResult = true;
			ApplicationInfo oAppInfo = new ApplicationInfo (null);
			if (oAppInfo != null) {
				// For example, with storage root /storage/emulated/0, CompanyShortName A and
				// AppShortName B, this gives /storage/emulated/0/A/B/Upload/.
				this.UploadFolderName = global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + Java.IO.File.Separator + 
					oAppInfo.CompanyShortName + Java.IO.File.Separator + 
					oAppInfo.AppShortName + Java.IO.File.Separator + 
					"Upload" + Java.IO.File.Separator;
				this.DownloadFolderName = global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + Java.IO.File.Separator + 
					oAppInfo.CompanyShortName + Java.IO.File.Separator + 
					oAppInfo.AppShortName + Java.IO.File.Separator + 
					"Download" + Java.IO.File.Separator;
				this.LogFolderName = global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + Java.IO.File.Separator + 
					oAppInfo.CompanyShortName + Java.IO.File.Separator + 
					oAppInfo.AppShortName + Java.IO.File.Separator + 
					"Log" + Java.IO.File.Separator;

				// Mkdirs also creates any missing parent folders, so the company and app levels
				// need no separate calls.
				CreateFolder (UploadFolderName);
				CreateFolder (DownloadFolderName);
				CreateFolder (LogFolderName);

				bResult = true;
			}
			Logger.Trace ("[AndroidLocalFileSystem:GenerateSpecialFolders] UploadFolderName='" + StringUtilities.ForceString (UploadFolderName) + "'");
			Logger.Trace ("[AndroidLocalFileSystem:GenerateSpecialFolders] DownloadFolderName='" + StringUtilities.ForceString (DownloadFolderName) + "'");
			return bResult;
		}

		/// <summary>
		/// Returns true whatever Mkdirs reports, so callers cannot tell from this whether the
		/// folder exists.
		/// </summary>
		protected bool CreateFolder(string sPath)
		{
			Logger.Trace ("[AndroidLocalFileSystem:CreateFolder] sPath=" + StringUtilities.ForceString(sPath));
			Java.IO.File oFolder = new Java.IO.File (sPath);
			if (!oFolder.Exists ()) {
				oFolder.Mkdirs ();
			}
			return true;
		}

		public Java.IO.File CreateImageFile(string sFileName) {
			Logger.Trace ("[AndroidLocalFileSystem:CreateImageFile]");
			try {
				Java.IO.File storageDir = new Java.IO.File(this.UploadFolderName);
				if (!storageDir.Exists()) {
					storageDir.Mkdirs ();
				}

				// sFileName acts as a format string: "img_{0}.png" becomes img_ followed by a new
				// GUID, so repeated calls name different files, while a name without {0} is used
				// unchanged.
				m_oFile = new Java.IO.File (storageDir, string.Format(sFileName, Guid.NewGuid()));
				// FilePath is the full path of oFile, so both name the same file.
				m_sFilePath = m_oFile.AbsolutePath;
				Logger.Trace ("[AndroidLocalFileSystem:CreateImageFile] Absolute File = " + m_oFile.AbsoluteFile);
				Logger.Trace ("[AndroidLocalFileSystem:CreateImageFile] m_sFilePath = " + m_sFilePath);
			}
			catch(Exception e) {
				Logger.Trace("[AndroidLocalFileSystem:CreateImageFile] ERROR = " + e.Message);
			}

			// If an exception is caught before m_oFile is assigned, this returns the previous
			// oFile, which may be null or an earlier file.
			return oFile;
		}

		/// <summary>
		/// Creates the image file in the upload folder and writes the bitmap to it
		/// </summary>
		/// <param name="sFileName">file name without the full path</param>
		/// <param name="oBitmap">bitmap to store as a png image</param>
		public bool CreateImageFile(string sFileName, Bitmap oBitmap) {
			bool bSuccess = false;
			Logger.Trace ("[AndroidLocalFileSystem:CreateImageFile:2]");
		
			try {
				// Only bare file names are written; a null name, or one containing a separator,
				// skips the write and returns false.
				if(sFileName != null && sFileName.IndexOf(Java.IO.File.Separator) < 0) {
					Java.IO.File storageDir = new Java.IO.File(this.UploadFolderName);
					if (!storageDir.Exists()) {
						storageDir.Mkdirs ();
					}

					sFileName = this.UploadFolderName + Java.IO.File.Separator + sFileName;
					// CreateNew throws if the file already exists, and the catch below turns that
					// into a false result instead of an overwrite.
					using (var filestream = new FileStream(sFileName, System.IO.FileMode.CreateNew)) {
					    oBitmap.Compress (Bitmap.CompressFormat.Png, 100, filestream);
					}
					bSuccess = true;
				}
			}
			catch(Exception e) {
				Logger.Trace("[AndroidLocalFileSystem:CreateImageFile] EXCEPTION E=" + e.ToString());
			}
			Logger.Trace ("[AndroidLocalFileSystem:CreateImageFile] bSuccess=" + bSuccess);
			return bSuccess;
		}

		public bool IsFileSet() {
			bool bSet = false;
			Logger.Trace ("[AndroidLocalFileSystem:IsFileSet]");
			// A FilePath set to null through the property also counts as set, because null is not
			// equal to the empty string.
			if (m_sFilePath != string.Empty) {
				bSet = true;
			}
			Logger.Trace ("[AndroidLocalFileSystem:IsFileSet] Success = " + bSet);
			return bSet;
		}
	}
}
