using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading.Tasks;

using CloudStorage.Common.FileSystem;
using CloudStorage.Dropbox;
using CloudStorage.Dropbox.StorageProvider;

using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Encryption;
using QuameFen.Shared.Core.FileSystem;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Dropbox.Thumbnails;
using QuameFen.Shared.Core.Models.Dropbox.Upload;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.WebServices.LotManager.CloudSave;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Messenger;
using BririDex.Shared.Core.FileSystem;
using BririDex.Shared.Core.Settings;
using BririDex.Shared.Core.UI.EventLimiter;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.Dropbox
{
    public class DropboxBackgroundModel : RangerBackgroundModel
    {
        //Private stuff
        #region Private Instance Members

        private string m_sUserToken	    = string.Empty;
        private string m_sUserSecret    = string.Empty;
        private string m_sScheme        = string.Empty;
        #endregion


        //Protected things
        #region Protected Instance Members
        protected List<string> m_oThumbnailFilenames = new List<string>();
        protected DropboxThumbnailManager m_oThumbnailManager = new DropboxThumbnailManager();

        //Dropbox
        private DropboxStorageProvider m_oDropboxProvider       = null; //for actual dropbox communication
        private byte[] m_oImage                                 = null;  //actual image being captured
        private string m_sFilePath                              = null; //saved file path so uploader can upload it.

        protected DropboxUploadManager m_oUploader              = null;

        protected CloudStorageEventMessage.UploadSummary m_oLastUploadSummary = null;

        protected string m_sErrorDescription                    = string.Empty;
        #endregion

        //Events
        private EventLimiter oEventLimiter = new EventLimiter();

        //Class Definition
        #region Public Class API
        public DropboxBackgroundModel(string sURISchemeForThumbnails)
            : base()
        {
            Logger.Trace("[DropboxBackgroundModel:DropboxBackgroundModel]");

            if (sURISchemeForThumbnails != null && sURISchemeForThumbnails.Length > 0)
            {
                m_sScheme = sURISchemeForThumbnails;
            }
            else
            {
                m_sScheme = string.Empty;
            }

            CloudStorage.Common.Diagnostics.Logger.Loggers.Add(new CloudStorageLogger());
        }
        #region Protected Properties
        /// <summary>
        /// Property that decrypts the user login credientails
        /// </summary>
        protected string UserSecret
        {
            set { m_sUserSecret = value; }
            get { return Decrypt(m_sUserSecret); }
        }
        /// <summary>
        /// Property that decrypts the user login credientails
        /// </summary>
        protected string UserToken
        {
            set { m_sUserToken = value; }
            get { return Decrypt(m_sUserToken); }
        }
        /// <summary>
        /// Property that holds the company ID for the user
        /// </summary>
        protected string CompanyID
        {
            set;
            get;
        }
        /// <summary>
        /// Property that holds the currently active session
        /// </summary>
        protected string SessionID
        {
            set;
            get;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Property that holds the logged in dropbox object
        /// </summary>
        public DropboxStorageProvider DropBoxStorageProvider
        {
            get { return m_oDropboxProvider; }
        }
        /// <summary>
        /// Property that holds the current Job ID for the filename
        /// </summary>
        public string StorageJobID
        {
            set;
            get;
        }
        public string TowJobID
        {
            set;
            get;
        }

        /// <summary>
        /// Property that holds the current Violation ID for the filename
        /// </summary>
        public string ViolationID
        {
            get;
            set;
        }
        /// <summary>
        /// Property that holds the current Offline ID for the filename
        /// </summary>
        public string OfflineID
        {
            get;
            set;
        }

        /// <summary>
        /// Property that holds the list of thumbnail urls to render thumbnails off of
        /// </summary>
        public string[] Images
        {
            get { return m_oThumbnailManager.ThumbnailUrlsToString().ToArray(); }
        }
        /// <summary>
        /// Property that holds the image Byte Data
        /// </summary>
        public byte[] Image
        {
            set { m_oImage = value; }
            get { return m_oImage; }
        }
        /// <summary>
        /// Property that holds the image filename
        /// </summary>
        public string FilePath
        {
            set { m_sFilePath = value; }
            get { return m_sFilePath; }
        }
        #endregion

        protected async Task<bool> RefreshConfiguration()
        {
            Logger.Trace("[DropboxBackgroundModel:RefreshConfiguration]");

            // Get references to all the configuration
            var bSuccess = false;
            var oConfiguration = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
            if (oConfiguration != null)
            {
                CompanyID = (await oConfiguration.Get<int>("CompanyID")).ToString();
                SessionID = (await oConfiguration.Get<long>("SessionID")).ToString();
                UserToken = await oConfiguration.Get<string>("CloudStorageKey");
                UserSecret = await oConfiguration.Get<string>("CloudStorageSecret");
                bSuccess = true;
            }
            Logger.Trace("[DropboxBackgroundModel:RefreshConfiguration] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Decrypt the user credentials using the private RangerEncryption class
        /// </summary>
        /// <param name="sCipherText">
        /// Ciphertext is the encypted value to decrypt
        /// </param>
        /// <returns>
        /// The decrypted value as a string
        /// </returns>
        protected string Decrypt(string sCipherText)
        {
            var sResult = string.Empty;
            try
            {
                var oEncrypt = new RangerEncryption();
                sResult = oEncrypt.DecryptFromString(sCipherText);
            }
            catch (Exception)
            {

            }
            return sResult;
        }

        protected override bool SubscribeToMessengerEvents()
        {
            var bSuccess = false;

            Logger.Trace("[DropboxBackgroundModel:SubscribeToMessenger]");

            try
            {
                BaseMessage.Subscribe<SessionEventMessage>(d =>
                {

                    Logger.Trace("[DropboxBackgroundModel:SubscribeToMessenger] Session Login Received!");

                    System.Threading.ThreadPool.QueueUserWorkItem
                    (
                        new System.Threading.WaitCallback((o) =>
                        {
                            this.HandleMessengerSessionLogin(d);
                        })
                    );
                }, 
                f =>
                {
                    return (f.SessionEvent == SessionEvent.Login);
                });


                BaseMessage.Subscribe<SessionEventMessage>(d =>
                {

                    Logger.Trace("[DropboxBackgroundModel:SubscribeToMessenger] Session Logout Received!");

                    System.Threading.ThreadPool.QueueUserWorkItem
                    (
                        new System.Threading.WaitCallback((o) =>
                        {
                            this.HandleMessengerSessionLogout(d);
                        })
                    );
                }, 
                f =>
                {
                    return (f.SessionEvent == SessionEvent.Logout);
                });


                BaseMessage.Subscribe<JobEventMessage>(d =>
                {

                    Logger.Trace("[DropboxBackgroundModel:SubscribeToMessenger] Job Selected Received!");

                    System.Threading.ThreadPool.QueueUserWorkItem
                    (
                        new System.Threading.WaitCallback((o) =>
                        {
                            this.HandleMessengerJobSelected(d);
                        })
                    );
                }, 
                f =>
                {
                    return (f.JobEvent == JobEvent.Selected);
                });

                BaseMessage.Subscribe<CloudStorageEventMessage>(d =>
                {

                    Logger.Trace("[DropboxBackgroundModel:SubscribeToMessenger] CloudStorageEvent.UploadComplete = Cloud Storage Event Received!");
                    Logger.Trace("[DropboxBackgroundModel:SubscribeToMessenger] CloudStorageEvent.UploadComplete d=" + d);

                    //Handle this event!
                    m_oLastUploadSummary = d.Summary;
                }, 
                f =>
                {
                    return (f.CloudStorageEvent == CloudStorageEvent.UploadComplete);
                });


                BaseMessage.Subscribe<CloudStorageEventMessage>(async d =>
                {

                    Logger.Trace("[DropboxBackgroundModel:SubscribeToMessenger] CloudStorageEvent.FileCreated - Cloud Storage Event Received!");
                    Logger.Trace("[DropboxBackgroundModel:SubscribeToMessenger] CloudStorageEvent.FileCreated d=" + d);

                    //Cloud thumbnail for the new file!
                    await RefreshThumbnailUrls();

                }, 
                f =>
                {
                    return (f.CloudStorageEvent == CloudStorageEvent.FileCreated);
                });


                BaseMessage.Subscribe<CloudStorageEventMessage>(async d =>
                {

                    Logger.Trace("[DropboxBackgroundModel:SubscribeToMessenger] CloudStorageEvent.FileUploaded - Cloud Storage Event Received!");
                    Logger.Trace("[DropboxBackgroundModel:SubscribeToMessenger] CloudStorageEvent.FileUploaded d=" + d);

                    //Cloud thumbnail for the new file!
                    await RefreshThumbnailUrls();
                }, 
                f =>
                {
                    return (f.CloudStorageEvent == CloudStorageEvent.FileUploaded);
                });

                BaseMessage.Subscribe<ViolationEventMessage>(d =>
                {

                    Logger.Trace("[DropboxBackgroundModel:SubscribeToMessenger] Violation Selected Received!");

                    if (!oEventLimiter.IsEventTooSoon(this))
                    {
                        System.Threading.ThreadPool.QueueUserWorkItem
                        (
                            new System.Threading.WaitCallback((o) =>
                            {
                                this.HandleMessengerViolationSelected(d);
                            })
                        );
                    }
                    else
                    {
                        Logger.Trace("[DropboxBackgroundModel:SubscribeToMessenger] Violation Selected Received! BUT TOO SOON!");
                    }
                }, 
                f =>
                {
                    return (f.ViolationEvent == ViolationEvent.Selected);
                });

                bSuccess = true;
            }
            catch (Exception E)
            {
                Logger.Trace("[DropboxBackgroundModel:SubscribeToMessenger] EXCEPTION E=" + E);
            }

            Logger.Trace("[DropboxBackgroundModel:SubscribeToMessenger] bSuccess=" + bSuccess);
            return bSuccess;
        }

        public async Task HandleMessengerSessionLogin(SessionEventMessage oMessage)
        {
            Logger.Trace("[DropboxBackgroundModel:HandleMessengerSessionLogin]");

            var bRefresh = await RefreshConfiguration();

            Logger.Trace("[DropboxBackgroundModel:HandleMessengerSessionLogin] bRefresh=" + bRefresh);

            // Always login into dropbox!!!
            #region Login to Dropbox
            try
            {
                Logger.Trace("[DropboxBackgroundModel:HandleMessengerSessionLogin] Login into DropBox");
                LoginAsynchronously();
            }
            catch (Exception E)
            {
                Logger.Trace("[DropboxBackgroundModel:HandleMessengerSessionLogin] EXCEPTION E=" + E.Message);
            }
            #endregion

            // Start the Uploader!
            #region Start Uploader
            StartUploader();
            #endregion
        }

        public async Task HandleMessengerSessionLogout(SessionEventMessage oMessage)
        {
            try
            {
                Logger.Trace("[DropboxBackgroundModel:HandleMessengerSessionLogout]");

                // Stop the Uploader!
                StopUploader();

            }
            catch (Exception E)
            {

            }
        }

        public async Task HandleMessengerJobSelected(JobEventMessage oMessage)
        {
            try
            {
                Logger.Trace("[DropboxBackgroundModel:HandleMessengerJobSelected]");

                StorageJobID = oMessage.StorageJobID > 0 ? oMessage.StorageJobID.ToString() : string.Empty;
                TowJobID = oMessage.TowJobID > 0 ? oMessage.TowJobID.ToString() : string.Empty;

                ViolationID = string.Empty;
                OfflineID = string.Empty;

                Logger.Trace("[DropboxBackgroundModel:HandleMessengerJobSelected] StorageJobID=" + StorageJobID);
                Logger.Trace("[DropboxBackgroundModel:HandleMessengerJobSelected] TowJobID=" + TowJobID);
                Logger.Trace("[DropboxBackgroundModel:HandleMessengerJobSelected] ViolationID=" + ViolationID);
                Logger.Trace("[DropboxBackgroundModel:HandleMessengerJobSelected] OfflineID=" + OfflineID);

                LoadThumbnailUrlsAsync(new List<string>() { TowJobID, StorageJobID }, null, null);

            }
            catch (Exception E)
            {

            }
        }

        public async Task HandleMessengerViolationSelected(ViolationEventMessage oMessage)
        {
            try
            {
                Logger.Trace("[DropboxBackgroundModel:HandleMessengerViolationSelected]");

                StorageJobID = string.Empty;
                TowJobID = string.Empty;

                ViolationID = oMessage.ViolationID.ToString();
                OfflineID = oMessage.OfflineID;
                
                Logger.Trace("[DropboxBackgroundModel:HandleMessengerViolationSelected] StorageJobID=" + StorageJobID);
                Logger.Trace("[DropboxBackgroundModel:HandleMessengerViolationSelected] TowJobID=" + TowJobID);
                Logger.Trace("[DropboxBackgroundModel:HandleMessengerViolationSelected] ViolationID=" + ViolationID);
                Logger.Trace("[DropboxBackgroundModel:HandleMessengerViolationSelected] OfflineID=" + OfflineID);

                await LoadThumbnailUrlsAsync(new List<string>() { TowJobID, StorageJobID }, new List<string>() { ViolationID }, new List<string>() { OfflineID });

            }
            catch (Exception E)
            {

            }
        }


        /// <summary>
        /// Load the thumbnail urls for the job, violation and offline images if they're available ...
        /// </summary>
        protected async Task<bool> LoadThumbnailUrlsAsync(List<string> oJobIDs, List<string> oViolationIDs, List<string> oTemporaryIDs)
        {
            Logger.Trace("[DropboxBackgroundModel:HandleMessengerViolationSelected]");
            try
            {
                var oInitializer = new DropNetInitializer();
                oInitializer.CompanyID = CompanyID;
                oInitializer.SessionID = SessionID;
                oInitializer.Scheme = m_sScheme;

                oInitializer.UserToken = UserToken;
                oInitializer.UserSecret = UserSecret;

                await m_oThumbnailManager.LoadThumbnailUrls(oJobIDs, oViolationIDs, oTemporaryIDs, oInitializer);

                Logger.Trace("[DropboxBackgroundModel:HandleMessengerViolationSelected] Waiting...");

                var bDone = await m_oThumbnailManager.WaitForThumbnailUrls();
                Logger.Trace("[DropboxBackgroundModel:HandleMessengerViolationSelected] ...Wait Complete bDone=" + bDone);
            }
            catch (Exception E)
            {

            }
            return true;
        }

        /// <summary>
        /// Login to Dropbox with the user credentials and keep the connected provider.
        /// </summary>
        public virtual async Task<bool> Login()
        {
            Logger.Trace("[DropboxBackgroundModel:Login]");
            var bSuccess = false;
            CloudStorageSettings.BaseAddress = new Uri(new SettingsManager().ApplyServerHost(CloudStorageSettings.BaseAddress.AbsoluteUri));
            Logger.Trace("[DropboxBackgroundModel:Login] BaseAddress=" + CloudStorageSettings.BaseAddress);
            var oProvider = new DropboxStorageProvider(UserToken, UserSecret);
            bSuccess = await oProvider.Login();

            if (bSuccess)
            {
                m_oDropboxProvider = oProvider;
                Logger.Trace("[DropboxBackgroundModel:Login] CONNECTED TO DROPBOX !!!!!");
            }
            else
            {
                m_oDropboxProvider = null;
            }

            Logger.Trace("[DropboxBackgroundModel:Login] bSuccess=" + bSuccess);
            return bSuccess;
        }

        public virtual void LoginAsynchronously()
        {
            try
            {
                System.Threading.ThreadPool.QueueUserWorkItem
                (
                    new System.Threading.WaitCallback
                    (
                        (o) =>
                        {
                            Login();
                        }
                    )
                );
                
                var bSuccess = true;
                Logger.Trace("[DropboxBackgroundModel:LoginAsynchronously] bSuccess=" + bSuccess);
            }
            catch (Exception E)
            {
                Logger.Trace("[DropboxBackgroundModel:LoginAsynchronously] Error Message=" + E.Message);
            }
        }


        public bool IsLoggedIn()
        {
            var bSuccess = false;
            if (m_oDropboxProvider != null)
            {
                Logger.Trace("[DropboxBackgroundModel:IsLoggedIn] bSuccess=" + bSuccess);
                bSuccess = true;
            }

            return bSuccess;
        }

        protected bool StartUploader()
        {
            var bSuccess = false;

            Logger.Trace("[DropboxBackgroundModel:StartUploader] Start the DropboxUploader");
            var oFileManager = TinyIoCContainer.Current.Resolve<ILocalFileSystem>();
            var sFolder = oFileManager.UploadFolderName;

            Logger.Trace("[DropboxBackgroundModel:StartUploader] sFolder" + sFolder.ForceString());
            if (m_oUploader == null)
            {
                m_oUploader = new DropboxUploadManager(sFolder);
                bSuccess = m_oUploader.Start(bImmediateDelayExpiration: true);
            }
            else
            {
                Logger.Trace("[DropboxBackgroundModel:StartUploader] ALREADY STARTED!");
            }
            Logger.Trace("[DropboxBackgroundModel:StartUploader] bSuccess=" + bSuccess);
            return bSuccess;
        }

        protected bool StopUploader()
        {
            var bSuccess = false;

            Logger.Trace("[DropboxBackgroundModel:StopUploader] Stop the DropboxUploader");
            if (m_oUploader != null)
            {
                bSuccess = m_oUploader.PleaseStop();
                m_oUploader = null;
            }
            Logger.Trace("[DropboxBackgroundModel:StopUploader] bSuccess=" + bSuccess);
            return bSuccess;
        }

        public bool TickleUploader()
        {
            var bSuccess = false;

            Logger.Trace("[DropboxBackgroundModel:TickleUploader]");
            if (m_oUploader != null)
            {
                m_oUploader.Tickle();
                bSuccess = true;
            }
            Logger.Trace("[DropboxBackgroundModel:TickleUploader] bSuccess=" + bSuccess);
            return bSuccess;
        }

        public CloudStorageEventMessage.UploadSummary GetLastUploadSummary()
        {
            Logger.Trace("[DropboxBackgroundModel:GetLastUploadSummary]");
            return m_oLastUploadSummary;
        }

        /// <summary>
        /// Waits for a preset amount of time for the URLs for the thumbnails and preview images ...
        /// </summary>
        public async Task<bool> WaitForThumbnailUrls()
        {
            Logger.Trace("[DropboxBackgroundModel:WaitForThumbnailUrls]");
            return await m_oThumbnailManager.WaitForThumbnailUrls();
        }
        /// <summary>
        /// Call to trigger the Sleep and Load Thumbnail urls again
        /// </summary>
        public async Task<bool> RefreshThumbnailUrls()
        {
            Logger.Trace("[DropboxBackgroundModel:RefreshThumbnailUrls]");
            return await m_oThumbnailManager.RefreshThumbnailUrls();
        }

        /// <summary>
        /// Read a file into a byte array
        /// </summary>
        /// <param name="sFilename"></param>
        /// <returns></returns>
        protected byte[] ReadFile(string sFilename)
        {
            FileStream oStream  = null;
            byte[] oImage       = null;
            try
            {
            #if __ANDROID__ || __IOS__
                oStream = new FileStream(sFilename, FileMode.Open, FileAccess.Read);

                oImage  = new byte[oStream.Length];

                oStream.Read(oImage, 0, Convert.ToInt32(oStream.Length));
            #endif

            }
            catch (Exception E)
            {
                Logger.Trace("[DropboxBackgroundModel:ReadFile] EXCEPTION E= " + E);
            }
            finally
            {
                if (oStream != null)
                {
                    oStream.Close();
                    oStream = null;
                }
            }
            Logger.Trace("[DropboxBackgroundModel:ReadFile]");
            return oImage;
        }


        /// <summary>
        /// Asynchronously begin the image upload process
        /// </summary>
        public virtual async Task<bool> UploadImage()
        {
            var bSuccess = false;
            try
            {
                var bLogin = await Login();
                if (bLogin)
                {
                    if (m_sFilePath != null)
                    {
                        Logger.Trace("[DropboxBackgroundModel:UploadImage] m_sFilePath=" + m_sFilePath);

                        var oImage = ReadFile(m_sFilePath);
                        if (oImage != null)
                        {
                            var oLoader = new DropNetLoader(ParseDropNetInitializer());
                            bSuccess = await oLoader.UploadImageToDropbox(oImage);
                        }
                    }
                    else
                    {
                        Logger.Trace("[DropboxBackgroundModel:UploadImage] Invalid filename");
                    }
               }
               else
               {
                   Logger.Trace("[DropboxBackgroundModel:UploadImage] Login failed");
               }
            }
            catch (Exception E)
            {
                Logger.Trace("[DropboxBackgroundModel:UploadImage] ERROR=" + E.Message);
            }

            Logger.Trace("[DropboxBackgroundModel:UploadImage] Success=" + bSuccess);
            return bSuccess;
        }

        public virtual bool DeleteImage()
        {
            bool bSuccess = false;
            try
            {
                File.Delete(FilePath);
                Logger.Trace("[DropboxBackgroundModel:DeleteImage] PhotoFilePath = " + FilePath);
                bSuccess = true;
            }
            catch (Exception E)
            {
                Logger.Trace("[DropboxBackgroundModel:DeleteImage] ERROR=" + E.Message);
            }
            Logger.Trace("[DropboxBackgroundModel:DeleteImage] Success=" + bSuccess);
            return bSuccess;
        }

        public virtual bool AddImageToArray(string sFileName)
        {
            var bSuccess = false;

            Logger.Trace("[DropboxBackgroundModel:AddImageToArray]");
            Logger.Trace("[DropboxBackgroundModel:AddImageToArray] BEFORE");
            if (m_oThumbnailFilenames != null)
            {
                foreach (var sFilename in m_oThumbnailFilenames)
                {
                    Logger.Trace("[DropboxBackgroundModel:AddImageToArray] BEFORE sFilename=" + sFilename);
                }
            }
            try
            {
                var oFileName = new CloudFileName(sFileName);
                var sPath = oFileName.getRemotePath();
                if (sPath.StartsWith("/"))
                {
                    sPath = sPath.Substring(1);
                }

                StringBuilder oBuilder = new StringBuilder();

                oBuilder.Append(m_sScheme).Append(sPath).Append(oFileName.getFilename());
                m_oThumbnailFilenames.Add(oBuilder.ToString().Replace("?dl=1", string.Empty));
                bSuccess = true;
                Logger.Trace("[DropboxBackgroundModel:AddImageToArray] Success=" + bSuccess);
            }
            catch (Exception E)
            {
                Logger.Trace("[DropboxBackgroundModel:AddImageToArray] Error=" + E.Message);
            }
            Logger.Trace("[DropboxBackgroundModel:AddImageToArray] AFTER");
            if (m_oThumbnailFilenames != null)
            {
                foreach (var sFilename in m_oThumbnailFilenames)
                {
                    Logger.Trace("[DropboxBackgroundModel:AddImageToArray] AFTER sFilename=" + sFilename);
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Load the DropNetInitializer from the configuration manager
        /// </summary>
        protected virtual DropNetInitializer ParseDropNetInitializer()
        {
            var oInitializer = new DropNetInitializer();
            try
            {
                var oFileName           = new CloudFileName(m_sFilePath);

                oInitializer.UserSecret = UserSecret;
                oInitializer.UserToken  = UserToken;

                oInitializer.CompanyID  = oFileName.CompanyId;
                oInitializer.JobID      = oFileName.JobId;
                oInitializer.SessionID  = oFileName.SessionId;
                oInitializer.FileType   = oFileName.FileType;
                oInitializer.ViolationID= oFileName.ViolationId;
                oInitializer.Date       = oFileName.getDate();

                Logger.Trace("[DropboxBackgroundModel:ParseDropNetInitializer] FileType: " + oInitializer.FileType);
            }
            catch (Exception E)
            {
                Logger.Trace("[DropboxBackgroundModel:LoadDropNetInitializer] ERROR=" + E.Message);
            }
            Logger.Trace("[DropboxBackgroundModel:LoadDropNetInitializer] DropNetInitializer Created");
            return oInitializer;
        }

        /// <summary>
        /// Generate a CloudFileName object for the current Dropbox params
        /// </summary>
        public string GenerateFileName(CloudFileName.CloudFileNameTypeEnum eFileType)
        {
            string sFileName = string.Empty;
            DropNetLoader oLoader = null;

            Logger.Trace("[DropboxBackgroundModel:GenerateFileName] eFileType=" + eFileType);
            try
            {
                DropNetInitializer oInitializer = new DropNetInitializer();
                Logger.Trace("[DropboxBackgroundModel:GenerateFileName] DropNetInitializer instantiated");

                oInitializer.CompanyID  = CompanyID;
                oInitializer.SessionID  = SessionID;
                oInitializer.FileType   = eFileType;

                if (eFileType == CloudFileName.CloudFileNameTypeEnum.SERVICE)
                {
                    oInitializer.JobID = StorageJobID;
                }
                else
                {
                    oInitializer.JobID = string.Empty;
                }

                if (eFileType == CloudFileName.CloudFileNameTypeEnum.VIOLATION_PICTURE || eFileType == CloudFileName.CloudFileNameTypeEnum.VIOLATION_VIDEO)
                {
                    if (OfflineID != null && OfflineID.Length > 0)
                    {
                        oInitializer.ViolationID = string.Empty;
                        oInitializer.TemporaryID = OfflineID;
                    }
                    else
                    {
                        oInitializer.ViolationID = ViolationID;
                        oInitializer.TemporaryID = string.Empty;

                    }
                }
                else
                {
                    oInitializer.ViolationID = string.Empty;
                    oInitializer.TemporaryID = string.Empty;
                }

                oInitializer.Date       = DateTime.Now;
                oLoader = new DropNetLoader(oInitializer);

                sFileName = oLoader.GenerateFileName().FileName;
            }
            catch (Exception E)
            {
                Logger.Trace("[DropboxBackgroundModel:GenerateFileName] EXCEPTION E=" + E.Message);
            }

            Logger.Trace("[DropboxBackgroundModel:GenerateFileName] sFileName=" + sFileName.ForceString());

            return sFileName;
        }

        /// <summary>
        /// Generic method to save a document reference, using a filename, or save a file, based on the file type.
        /// About Filenames - all Official filename have FileName(as defined below).{file extension} separated into 2 components with a period.
        /// Valid file Extensions for Videos are:  mp4, m4a
        /// Valid file Extensions for Pictures are: bmp, png, jpg, gif, tiff(tif)
        /// </summary>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public virtual async Task<bool> Execute(string sSource, string sFileName, string sDescription, string sLabel)
        {
            var bSuccess = false;

            Logger.Trace("[DropboxBackgroundModel:Execute] sSource=" + sSource.ForceString());
            Logger.Trace("[DropboxBackgroundModel:Execute] sFileName=" + sFileName.ForceString());
            Logger.Trace("[DropboxBackgroundModel:Execute] sDescription=" + sDescription.ForceString());
            Logger.Trace("[DropboxBackgroundModel:Execute] sLabel=" + sLabel.ForceString());

            var oCloudFileName = new CloudFileName(sFileName);

            Logger.Trace("[DropboxBackgroundModel:Execute] oCloudFileName=" + oCloudFileName);
            Logger.Trace("[DropboxBackgroundModel:Execute] oCloudFileName.getFiletype()=" + oCloudFileName.getFiletype());
            if
            (
                // Typical Violation File names of a picture or movie
                (oCloudFileName.getFiletype() == CloudFileName.CloudFileNameTypeEnum.VIOLATION_PICTURE || oCloudFileName.getFiletype() == CloudFileName.CloudFileNameTypeEnum.VIOLATION_VIDEO)
            )
            {
                bSuccess = await ExecuteSaveDocument(sSource, oCloudFileName, sDescription, sLabel);
            }
            else
            {
                bSuccess = await ExecuteCloudSave(sSource, sFileName, sDescription, sLabel);
            }

            return bSuccess;
        }

        /// <summary>
        /// Execute the Cloud Save RESTful API for distributed and life cycle operation requests for the RangerNG system.
        /// </summary>
        /// <returns>
        /// True if the execution of the RESTful API was successful, False otherwise
        /// </returns>
        public virtual async Task<bool> ExecuteCloudSave(string sSource, string sPath, string sDescription, string sLabel)
        {
            var bSuccess = false;
            try
            {
                Logger.Trace("[DropboxBackgroundModel:ExecuteCloudSave]");

                var oConfiguration = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

                long lSessionID = await oConfiguration.Get<long>("SessionID");
                long lJobID     = await oConfiguration.Get<long>("StorageJobID");

                Logger.Trace("[DropboxBackgroundModel:ExecuteCloudSave] lSessionID=" + lSessionID);
                Logger.Trace("[DropboxBackgroundModel:ExecuteCloudSave] lJobID=" + lJobID);
            
                var oRequestPayload     = new CloudSaveRequestPayload();
                oRequestPayload.SessionID   = lSessionID;
                oRequestPayload.JobID       = lJobID;
                oRequestPayload.Source      = sSource;
                oRequestPayload.Path        = sPath;
                oRequestPayload.Description = sDescription;
                oRequestPayload.Label       = sLabel;
            
            
            
                var oCloudSaveRequest    = new CloudSaveRequest();
                oCloudSaveRequest.Payload = oRequestPayload;
            
                var oService    = new CloudSaveService(oCloudSaveRequest);
                var oResponse   = await oService.ExecuteAsync<CloudSaveResponse>();
                if ( oResponse != null && oResponse.Payload != null && oResponse.Payload.ErrorInfo != null)
                {
                    var oResponsePayload = oResponse.Payload;
                    m_sErrorDescription  = oResponsePayload.ErrorInfo.Description;
                    if (oResponsePayload.ErrorInfo.IsSuccess())
                    {
                        Logger.Trace("[DropboxBackgroundModel:ExecuteCloudSave] Successful");
                        Logger.Trace("[DropboxBackgroundModel:ExecuteCloudSave] oResponsePayload=" + oResponsePayload);
                        bSuccess = true;
                    }
                }
                else
                {
                    m_sErrorDescription = "Communication Failure";
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[DropboxBackgroundModel:ExecuteCloudSave] EXCEPTION E=" + E.ToString());
            }
            Logger.Trace("[DropboxBackgroundModel:ExecuteCloudSave] bSuccess=" + bSuccess);
            return bSuccess;
        }

        public virtual async Task<bool> ExecuteSaveDocument(string sSource, CloudFileName oCloudFileName, string sDescription, string sLabel)
        {
            var bSuccess = false;

            try
            {
                Logger.Trace("[DropboxBackgroundModel:ExecuteSaveDocument]");

                var sPath = oCloudFileName.getRemotePath() + oCloudFileName.getFilename();

                // Parse variables out. lViolationID, lSessionID etc
                long lSessionID = 0;
                long.TryParse(oCloudFileName.getSessionId(), out lSessionID);

                long lViolationID = 0;
                long.TryParse(oCloudFileName.getViolationId(), out lViolationID);

                var oHandler = new ViolationModel();
                bSuccess = await oHandler.SaveDocumentReference(sSource, sPath, sDescription, sLabel, lSessionID, lViolationID);
            }
            catch (Exception E)
            {
                Logger.Trace("[DropboxBackgroundModel:ExecuteSaveDocument] EXCEPTION E=" + E.ToString());
            }
            Logger.Trace("[DropboxBackgroundModel:ExecuteSaveDocument] bSuccess="+ bSuccess);
            return bSuccess;
        }

        public int RenameFilesForOfflineViolation(string sOfflineID, long lViolationID)
        {

            Logger.Trace("[DropboxBackgroundModel:RenameFilesForOfflineViolation]");
            return RenameFilesWithTemporaryID
            (
                sOfflineID, 
                (CloudFileName oCurrentFileName) =>
                {
                    Logger.Trace("[DropboxBackgroundModel:RenameFilesForOfflineViolation:Renamer] lViolationID=" + lViolationID);
                    return new CloudFileName
                    (
                        oCurrentFileName.FileType, 
                        oCurrentFileName.CompanyId, 
                        oCurrentFileName.SessionId, 
                        oCurrentFileName.MasterJobId, 
                        oCurrentFileName.JobId, 
                        oCurrentFileName.CreateDate, 
                        oCurrentFileName.Sequence,
                        oCurrentFileName.Abbreviation, 
                        lViolationID.ToString(), 
                        string.Empty
                    );
                }
            );
        }

        public int RenameFilesWithTemporaryID(string sOfflineID, Func<CloudFileName, CloudFileName> fFileRenamer)
        {
            var iMatchingCount = 0;
            var iRenamedCount = 0;

            Logger.Trace("[DropboxBackgroundModel:RenameFilesWithTemporaryID]");
            if (sOfflineID != null && sOfflineID.Length > 0)
            {
                Logger.Trace("[DropboxBackgroundModel:RenameFilesWithTemporaryID] sOfflineID=" + sOfflineID);
                var oLocalFileSystem = TinyIoCContainer.Current.Resolve<ILocalFileSystem>();

                var sFolder = oLocalFileSystem.UploadFolderName;
                var sMatchExpression = "*_T" + sOfflineID + "*";
                Logger.Trace("[DropboxBackgroundModel:RenameFilesWithTemporaryID] sMatchExpression=" + sMatchExpression);

                var oFileSystemManager = new FileSystemManager();
                var oFileList = oFileSystemManager.GetFolderFileList(sFolder, sFileSpec: sMatchExpression);

                if (oFileList != null)
                {
                    iMatchingCount = oFileList.Count;
                    foreach (var oFile in oFileList)
                    {
                        Logger.Trace("[DropboxBackgroundModel:RenameFilesWithTemporaryID] oFile.FullName="+ oFile.FullName);
                        Logger.Trace("[DropboxBackgroundModel:RenameFilesWithTemporaryID] oFile.Name="+ oFile.Name);

                        // Parse the contents of the CloudFileName
                        var oFileNameCurrent = new CloudFileName(oFile.Name);
                        CloudFileName oFileNameNew  = null;

                        // Invoke the rename function
                        if ( fFileRenamer != null )
                        {
                            Logger.Trace("[DropboxBackgroundModel:RenameFilesWithTemporaryID] Invoke rename function");
                            oFileNameNew = fFileRenamer.Invoke(oFileNameCurrent);
                        }
                        // If the rename is valid - rename the file
                        if (oFileNameNew != null)
                        {
                            var sNewFileName = oFileNameNew.getFilename();
                            Logger.Trace("[DropboxBackgroundModel:RenameFilesWithTemporaryID] sNewFileName=" + sNewFileName);
                            try
                            {
                                oFile.Rename(sNewFileName);
                                Logger.Trace("[DropboxBackgroundModel:RenameFilesWithTemporaryID] Rename complete");
                                iRenamedCount++;
                            }
                            catch (Exception E)
                            {
                                Logger.Trace("[DropboxBackgroundModel:RenameFilesWithTemporaryID] EXCEPTION E2=" + E.ToString());
                            }
                        }
                        else
                        {
                            Logger.Trace("[DropboxBackgroundModel:RenameFilesWithTemporaryID] ERROR - New file name is invalid");
                        }
                    }

                }
            }
            Logger.Trace("[DropboxBackgroundModel:RenameFilesWithTemporaryID] iMatchingCount="+ iMatchingCount);
            Logger.Trace("[DropboxBackgroundModel:RenameFilesWithTemporaryID] iRenamedCount="+ iRenamedCount);
            return iRenamedCount;
        }
        #endregion
    }
}
