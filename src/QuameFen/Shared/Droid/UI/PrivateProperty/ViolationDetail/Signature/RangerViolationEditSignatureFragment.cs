/*
 * Captures a violation signature and queues it for upload. UfInitializeForm sets the pad's stroke
 * width and hooks the save button. A click, throttled by EventLimiter, awaits SaveSignature and
 * finishes the hosting activity only when it returns true. SaveSignature rejects a blank pad with
 * an alert. Otherwise it renders the pad to a bitmap, writes it under a name from the Dropbox
 * background model, updates the violation and tickles the uploader.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.UI.Alert;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Droid.FileSystem;
using BririDex.Shared.Droid.UI;
using Xamarin.Controls;
using Android.Graphics;
using TinyIoC;
using Resource = global::Shared.Droid.Resource;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.Signature
{
    public class RangerViolationEditSignatureFragment : BaseFragment
    {
        public RangerViolationEditSignatureFragment()
        {
            Logger.Trace("[RangerViolationEditSignatureFragment:RangerViolationEditSignatureFragment]");
        }

        public override View UfPrepareForm (LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerViolationEditSignatureFragment:UfPrepareForm]");
            return oInflater.Inflate(Resource.Layout.ranger_pp_violationdetail_signature_edit_fragment, oContainer, false);
        }

        public override void UfInitializeForm (View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerViolationEditSignatureFragment:UfInitializeForm]");

            SignaturePadView oSignaturePad = View.FindViewById<SignaturePadView>(Resource.Id.ranger_pp_violationdetail_signature_edit_fragment_signatureView);
            if (oSignaturePad != null)
            {
                // Applied once at setup. If the pad is missing, the save button is still wired,
                // but its click then does nothing because of the null check below.
                oSignaturePad.StrokeWidth = 4;
            }

            Button oButtonSave = View.FindViewById<Button>(Resource.Id.ranger_pp_violationdetail_signature_edit_fragment_save_button);
            if (oButtonSave != null)
            {
                // This lambda is async void, so nothing awaits it. The surrounding try/catch is
                // what keeps an exception from SaveSignature or Finish from being rethrown on the
                // UI thread's context.
                oButtonSave.Click += async (object sender, EventArgs e) =>
                {
                    try
                    {
                        // Ignore Mulitple Clicks
                        if (!EventLimiter.IsEventTooSoon(oButtonSave))
                        {
                            Logger.Trace("[RangerViolationEditSignatureFragment:UfInitializeForm] Save Clicked!");

                            if (oSignaturePad != null)
                            {
                                // Save Signature
                                bool bSuccess = await SaveSignature(oSignaturePad);
                                // If it was successful assume the current view only so go back to the previous view
                                if (bSuccess)
                                {
                                    // On a false result the activity stays open with the pad's
                                    // strokes intact, so the user can try again.
                                    Activity.Finish();
                                }
                            }
                        }
                    }
                    catch (Exception oException)
                    {
                        // Log Any Exceptions
                        Logger.Exception("[RangerViolationEditSignatureFragment:UfInitializeForm] Exception", oException);
                    }
                };
            }
        }

        public override async Task UfPopulateForm ()
        {
            Logger.Trace("[RangerViolationEditSignatureFragment:UfPopulateForm]");
        }
            
        /// <summary>
        /// Returns true only when the pad is not blank and the image file was written. A failed
        /// write returns false with no alert. The violation update result is logged but never
        /// changes the return value.
        /// </summary>
        protected async Task<bool> SaveSignature (SignaturePadView oSignaturePadView)
        {
            bool bSuccess = false;

            // Process Only If Not Blank
            if (!oSignaturePadView.IsBlank)
            {
                // Get Bitmap From Signature
                Bitmap oBitmap = oSignaturePadView.GetImage(true, true);

                // Create Model
                var oDropboxModel = TinyIoCContainer.Current.Resolve<DropboxBackgroundModel>();

                // Get the Local File System
                var oLocalFileSystem = new AndroidLocalFileSystem();
                Logger.Trace("[RangerViolationEditSignatureFragment:SaveSignature] LocalFileSystem model created");

                // Generate File Name
                var sFileName = oDropboxModel.GenerateFileName(CloudStorage.Common.FileSystem.CloudFileName.CloudFileNameTypeEnum.VIOLATION_PICTURE);
                Logger.Trace("[RangerViolationEditSignatureFragment:SaveSignature] sFileName=" + StringUtilities.ForceString(sFileName));

                // Save It
                var bFileSaved = oLocalFileSystem.CreateImageFile(sFileName, oBitmap);
                Logger.Trace("[RangerViolationEditSignatureFragment:SaveSignature] bFileSaved=" + bFileSaved);

                // Process Only Is File Saved
                if (bFileSaved)
                {
                    // Update Violation Info
                    var oModel = new ViolationModel();
                    // bStatusUpdated is only logged. Once the file is saved, a failed update still
                    // ends in success and the activity closes.
                    var bStatusUpdated = await oModel.ClearLastApprovedSignatureDateTime();
                    Logger.Trace("[RangerViolationEditSignatureFragment:SaveSignature] bStatusUpdated=" + bStatusUpdated);

                    // Tickle So It Can Upload
                    Logger.Trace("[RangerViolationEditSignatureFragment:SaveSignature] Tickle");
                    // Called only after the file write and the violation update have both been
                    // attempted, so the image already exists locally when the uploader is
                    // prompted.
                    oDropboxModel.TickleUploader();

                    // Set Success So the Current Screen Can Act On It
                    bSuccess = true;
                }
            }
            else
            {
                // Alert
                var oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
                if (oAlertManager != null)
                {
                    oAlertManager.Notify("Signature", "The signarure is blank.  Please try again.", RangerAlertType.None);
                }
            }

            Logger.Trace("[RangerViolationEditSignatureFragment:SaveSignature] bSuccess=" + bSuccess);

            // The caller relies on this value alone to decide whether to close the screen.
            return (bSuccess);
        }
    }
}
