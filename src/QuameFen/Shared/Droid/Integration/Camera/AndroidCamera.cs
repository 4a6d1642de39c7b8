using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;

using System;

using TinyIoC;

using CloudStorage.Common.FileSystem;
using CloudStorage.Dropbox;

using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.FileSystem;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Droid.FileSystem;

namespace QuameFen.Shared.Droid.Integration.Camera
{
    /// <summary>
    /// Starts the camera for one photo at a time and, when the result comes back, announces the new
    /// file and queues it for upload. The pending file name is kept in a field between Launch and
    /// OnActivityResult.
    /// </summary>
    public class AndroidCamera
    {
        /// <summary>
        /// Non-null only while a camera request is outstanding. Launch sets it and OnActivityResult
        /// clears it, and DropboxUpload reads it to know which file to queue.
        /// </summary>
        protected string m_sFilename;

        /// <summary>
        /// OnActivityResult handles only results carrying this code. Any other activity started for
        /// a result from the same screen needs a different code.
        /// </summary>
        protected int ANDROID_CAMERA_REQUEST_CODE = 1000;

        public AndroidCamera()
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:AndroidCamera]");
        }

        #region Class properties

        #endregion

        #region "LOCAL METHODS"

        public bool
        LaunchJobPhoto(Activity oActivity)
        {
            return Launch(oActivity, CloudFileName.CloudFileNameTypeEnum.JobPicture);
        }

        public bool
        LaunchViolationPhoto(Activity oActivity)
        {
            return Launch(oActivity, CloudFileName.CloudFileNameTypeEnum.
                                                              ViolationCitation);
        }

        /// <summary>
        /// Returns true only when the camera intent was actually started. Exceptions are logged and
        /// reported as false, so callers must not expect a result callback unless this returns
        /// true.
        /// </summary>
        public bool
        Launch(Activity     oActivity,
               CloudFileName.CloudFileNameTypeEnum
                            eCloudFileType = 
                                CloudFileName.CloudFileNameTypeEnum.JobPicture)
        {
            bool bSuccess = false;
            Java.IO.File oFile = null;

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:Launch]");

            try
            {
                //It is possible that if the user rotates the device orientation
                //while the camera is running we will get a simultaneous request
                //to take a picture, before, we have finished processing the request
                //of the first picture.
                if (m_sFilename != null)
                {
                    // This only logs; the launch goes ahead, and the new file name replaces the
                    // pending one, so the earlier photo is never queued.
                    BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:Launch] " +  
                        "WARNING - SIMULTANEOUS REQUESTS TO THE CAMERA ARE NOT SUPPORTED");
                }

                //Create an intent; set its action
                Intent oIntent = new Intent(MediaStore.ActionImageCapture);

                // Resolved from the container, so a DropboxBackgroundModel must be registered
                // before a photo is taken; a failure here ends in the catch block and returns
                // false.
                DropboxBackgroundModel oDropboxModel =
                            TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();

                AndroidLocalFileSystem oLocalFileSystem = new AndroidLocalFileSystem();

                BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:Launch] " +
                                            "LocalFileSystem model created");

                string sFileName = oDropboxModel.GenerateFileName(eCloudFileType);
                
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:Launch] " +
                                "sFileName=" + 
                                StringUtilities.ForceString(sFileName));

                oFile = oLocalFileSystem.CreateImageFile(sFileName);

                BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:Launch] " +
                                "Java file populated");

                BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:Launch] " +
                                "oFile.AbsolutePath=" + oFile.AbsolutePath);

                //Add the java file reference
                if (oLocalFileSystem.IsFileSet())
                {
                    BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:Launch] " +
                                "oFile=" + oFile);

                    // Recorded before the camera starts so the name is already set when
                    // OnActivityResult runs.
                    m_sFilename = sFileName;

                    //!
                    //! THIS IS THE IMPORTANT LINE FROM A FILE MGMT Standpoint 
                    //! THIS TELLS THE CAMERA TO LEAVE THE PICTURE AT THE FILE
                    //! LOCATION WE SPECIFY HERE. WITHOUT THIS LINE, ANDROID WILL
                    //! JUST USE A DEFAULT TEMP FILE LOCATION
                    oIntent.PutExtra(MediaStore.ExtraOutput, 
                                    Android.Net.Uri.FromFile(oFile));

                    //Launch the camera intent with the file we have specified
                    //to the system will return the picture to this File Location
                    oActivity.StartActivityForResult(oIntent, ANDROID_CAMERA_REQUEST_CODE);
                    
                    // Reached only if IsFileSet was true; otherwise no camera is launched and
                    // m_sFilename keeps whatever value it had.
                    bSuccess = true;
                }                                        
            }
            catch (System.Exception exp)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:Launch] ERROR = " + exp.Message);
            }

            return bSuccess;
        }

        /// <summary>
        /// Returns true only for the camera request code. The pending file name is cleared whether
        /// the user took a photo or cancelled, so a cancelled request does not block or alter the
        /// next one.
        /// </summary>
        public bool
        OnActivityResult(int     iRequestCode, 
                         Result  oResultCode,
                         Intent  data)
        {
            bool bSuccess = false;

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:OnActivityResult]");

            //--------------------------
            //  PROCESS CAMERA REQUEST
            //--------------------------
            if (iRequestCode == ANDROID_CAMERA_REQUEST_CODE)
            {
                if (oResultCode == Result.Ok)
                {
                    BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:OnActivityResult] " + 
                                                                        "Process Camera Results");

                    //--------------------------------
                    //  UPDATE BADGE COUNTER
                    //--------------------------------
                    //LETS SEND A MESAGEE TO TICKLE THE BADGE SO THE ROOT APP CAN UPDATE 
                    //ITS BADGE IF NEEDED
                    CloudStorageEventMessage oMsg = new CloudStorageEventMessage()
                    {
                        CloudStorageEvent = CloudStorageEvent.FileCreated
                    };

                    // Not awaited, so subscribers may still be handling the event while the upload
                    // step below runs.
                    oMsg.PublishAsync();

                    //Upload the data file to the dropbox
                    bool bUpload = DropboxUpload();
                    
                    //Log results
                    BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:OnActivityResult] " + 
                        "bUpload=" + 
                        bUpload);
                }
                
                // Cleared only after DropboxUpload has read it. Moving this above the upload call
                // would stop the photo from being queued.
                m_sFilename = null;
                bSuccess = true;
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:OnActivityResult] " + 
                "bSuccess=" + 
                bSuccess);
                        
            return bSuccess;
        }        

        /// <summary>
        /// Returns true only when a pending file name existed and was added to the upload list.
        /// TickleUploader runs even when there is no file to add.
        /// </summary>
        protected bool 
        DropboxUpload()
        {
            bool bSuccess = false;

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:DropboxUpload]");

            //Get a reference to the local file system
            ILocalFileSystem oLocalFileSystem =
                TinyIoCContainer.Current.Resolve<ILocalFileSystem>();
                                        
            // Not used by the rest of this method, but resolving ILocalFileSystem still requires
            // that it be registered.
            string sUploadFolder = oLocalFileSystem.UploadFolderName;

            //Upload the data file to the dropbox
            DropboxBackgroundModel oDropboxModel =
                            TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();

            // When the model is null, nothing is queued and the method returns false. The photo
            // stays on disk but is not added to the upload list.
            if (oDropboxModel != null)
            {
                oDropboxModel.TickleUploader();

                //Update the BACKGROUND ARRAY
                //Update the background process:   FILE READY TO UPLOAD  
                if (m_sFilename != null)
                {
                    BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:DropboxUpload] " +
                                "m_sFilename=" + m_sFilename);

                    oDropboxModel.AddImageToArray(m_sFilename);
                    bSuccess = true;
                }
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[AndroidCamera:DropboxUpload] " +
                "bSuccess=" + 
                bSuccess);

            return bSuccess;
        }
        #endregion
    }
}
