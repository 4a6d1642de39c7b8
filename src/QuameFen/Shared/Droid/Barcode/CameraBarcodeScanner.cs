/*
 * Scans a QR code with the device camera through ZXing.Mobile and passes the decoded text to a
 * callback on the UI thread. ScanBarcodeAsync queues ScanNow on a thread-pool thread and returns
 * at once, so its true result only means the work was queued. The barcode arrives later through
 * the callback, and is null when nothing was decoded.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using ZXing.Mobile;

namespace QuameFen.Shared.Droid.Barcode
{
    public class CameraBarcodeScanner
    {
        public CameraBarcodeScanner()
        {
        }

        public bool ScanBarcodeAsync(Activity oActivity, Action<string> oCallback)
        {
            ThreadPool.QueueUserWorkItem(async o =>
            {
                await ScanNow(oActivity, oCallback);
            }, null);
            return true;
        }

        protected async Task<bool> ScanNow(Activity oActivity, Action<string> oCallback)
        {
            bool bSuccess = false;
            Logger.Trace("[CameraBarcodeScanner:ScanNow]");
            if (oActivity != null)
            {
                //Start scanning
                ZXing.Mobile.MobileBarcodeScanner.Initialize(oActivity.Application);
                var scanner = new ZXing.Mobile.MobileBarcodeScanner();
                var options = new MobileBarcodeScanningOptions();
                // Limits recognition to QR codes, so other barcode formats are not reported.
                options.PossibleFormats.Add(ZXing.BarcodeFormat.QR_CODE);
                ZXing.Result oResult = await scanner.Scan(options);

                //Display according to results
                string sBarcode = null;
                // A null scan result leaves sBarcode null, and the callback is still invoked with
                // null.
                if (oResult != null)
                {
                    sBarcode = oResult.Text;
                }
                Logger.Trace("[CameraBarcodeScanner:ScanNow] sBarcode=" + sBarcode.ForceString());

                if (oCallback != null)
                {
                    // Moves the callback to the UI thread because ScanNow runs on a pool thread.
                    oActivity.RunOnUiThread(() =>
                    {
                        Logger.Trace("[CameraBarcodeScanner:ScanNow] Invoke");
                        oCallback.Invoke(sBarcode);
                    });
                }
                bSuccess = true; // Has to be set at the very end
            }

            Logger.Trace("[CameraBarcodeScanner:ScanNow] bSuccess=" + bSuccess);
            return bSuccess;
        }
    }
}
