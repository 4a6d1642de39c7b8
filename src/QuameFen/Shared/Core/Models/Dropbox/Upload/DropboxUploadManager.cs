using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.FileSystem;
using BririDex.Shared.Core.Threading;

namespace QuameFen.Shared.Core.Models.Dropbox.Upload
{
    public partial class DropboxUploadManager : BaseBackgroundTask<DropboxUploadManager.UploadType>
    {
    
    	#region -Covariant Types-
    	
	public enum UploadType
	{
	    Timeout=0,
	    Tickle=1
	}
	
    	#endregion
    
    	#region -Properties-
    	
    	protected const int RETRY_INTERVAL = 120;
    	
    	protected string m_sFolderPath;
    	
    	#endregion
    	
    	#region -Constructors-

        public DropboxUploadManager(string sFolderPath)
            : base("DropboxUploadManager")
        {
            Logger.Trace("[DropboxUploadManager:DropboxUploadManager]");
	    m_sFolderPath = sFolderPath;
	    
            DelayInterval = RETRY_INTERVAL * 1000;
	    DelayParameter = UploadType.Timeout;

        }
        
     	#endregion
     	
     	#region -Interface-

        public bool Start(bool bImmediateDelayExpiration = true)
        {
            return base.Start(bImmediateDelayExpiration);
        }

        public bool PleaseStop()
        {
            return base.PleaseStop();
        }
        
        public bool Tickle()
        {
            return base.Tickle(new List<DropboxUploadManager.UploadType> { DropboxUploadManager.UploadType.Tickle });
        }
        
        protected int CountTemporaryFiles()
        {
            var iTemporaryCount = 0;

            try
            {
                Logger.Trace("[DropboxUploadManager:CountTemporaryFiles]");
                var oFolderPath = m_sFolderPath;

                var oFileSystem = new FileSystemManager();
                var oFiles = oFileSystem.GetFolderFileList(oFolderPath, "*_TG*", null);
                if (oFiles != null)
                {
                    iTemporaryCount = oFiles.Count;
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[DropboxUploadManager:CountTemporaryFiles] EXCEPTION E=" + oException);
            }

            Logger.Trace("[DropboxUploadManager:CountTemporaryFiles] iTemporaryCount=" + iTemporaryCount);
            return iTemporaryCount;
        }

        protected List<FileInfo> ReturnFilesList()
        {
            Logger.Trace("[DropboxUploadManager:ReturnFilesList]");

            //Grab a list of all available files
            var oFolderPath = m_sFolderPath;

            var oFileSystem = new FileSystemManager();
            var oFiles = oFileSystem.GetFolderFileList(oFolderPath, "*", "*_TG*");

	    Logger.Trace("[DropboxUploadManager:ReturnFilesList] Complete");
	    
	    return oFiles;
        }
        
        protected override async Task<bool> PerformTask(DropboxUploadManager.UploadType oParameter, bool bQueueEmpty)
        {
            Logger.Trace($"[DropboxUploadManager:PerformTask] Now={DateTime.Now.ToString("O")}");
            
            Logger.Trace("[DropboxUploadManager:PerformTask] oParameter=" + oParameter);
            
            var bUpload = await UploadAll();
            
            Logger.Trace("[DropboxUploadManager:PerformTask] bUpload=" + bUpload);
            
            return true;
        }
	
     	#endregion
    }
}
