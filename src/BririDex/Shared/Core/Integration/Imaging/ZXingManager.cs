/*
 * Scans barcodes on Android with the ZXing.Net.Mobile scanner and returns the decoded text.
 * AndroidApplication must be set before scanning, or Scan returns null without opening the camera.
 * ScanQRCode builds options limited to QR codes and passes them to Scan.
 */
using System;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

using Android.App;


using ZXing;
using ZXing.Mobile;

namespace BririDex.Shared.Core.Integration.Imaging
{
    public class ZXingManager
    {

        #region Constructors

        public ZXingManager()
        {
            Logger.Trace("[ZXingManager:ZXingManager]");
        }

        #endregion



        #region Properties

        /// <summary>
        /// Needed by MobileBarcodeScanner.Initialize; leaving it null makes every scan return null.
        /// </summary>
        public Application AndroidApplication { get; set; }
        #endregion




        #region Operations

        /// <summary>
        /// With bFrontCamera set, the scanner is asked to prefer the front camera, falling back
        /// when the device has none.
        /// </summary>
        public async Task<string> ScanQRCode(bool bFrontCamera = false)
        {
            Logger.Trace("[ZXingManager:ScanQRCode]");

            //Now invoke the class that handles the ZXing scanning
            MobileBarcodeScanningOptions oOptions = new MobileBarcodeScanningOptions();
            // Limits decoding to QR codes so other symbologies in view are ignored.
            oOptions.PossibleFormats.Add(BarcodeFormat.QR_CODE);
            oOptions.UseFrontCameraIfAvailable = bFrontCamera;

            return await Scan(oOptions);
        }

        public async Task<string> Scan(MobileBarcodeScanningOptions oScanOptions = null)
        {
            string sResult = null;

            Logger.Trace("[ZXingManager:Scan]");
            
            bool bValidated = false;
            bValidated = (AndroidApplication != null);
            if (bValidated)
            {
                // Initialized on every scan, so a changed AndroidApplication takes effect on the
                // next call.
                MobileBarcodeScanner.Initialize(AndroidApplication);

                MobileBarcodeScanner oScanner = new MobileBarcodeScanner();

                Logger.Trace("[ZXingManager:Scan] Initiating scan...");

                ZXing.Result oResult = null;
                // Without options the scanner runs with the library's default settings.
                if (oScanOptions != null)
                {
                    oResult = await oScanner.Scan(oScanOptions);
                }
                else
                {
                    oResult = await oScanner.Scan();
                }
                
                Logger.Trace("[ZXingManager:Scan] ...scan complete");

                // When no code was read the result is null and the method returns null; exceptions
                // from the scanner are not caught here.
                if (oResult != null)
                {
                    sResult = oResult.Text;
                }
            }
            else
            {
                Logger.Trace("[ZXingManager:Scan] Failed validation");
            }

            Logger.Trace("[ZXingManager:Scan] sResult=" + StringUtilities.ForceString(sResult));

            return sResult;
        }

        #endregion
    }
}
