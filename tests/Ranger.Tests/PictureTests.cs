/*
 * Drives the running app through a violation's picture and signature screens and checks what
 * reaches the test server's store. OpenViolation seeds one violation on both sides: the server
 * store under its lock, and the phone database through the container's data model. It then starts
 * the chosen activity. Each test acts on the screen and polls LinkedFile until the upload lands.
 * LinkedFile joins the store's cloud files to the documents recorded for that violation. MakePhoto
 * supplies a real JPEG for the camera answer, and the thumbnail downloader reads back the file the
 * screen's image URI names.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Droid.UI.Common.Pictures.UIL;
using QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.Pictures;
using QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.Signature;
using TinyIoC;
using Xunit;

namespace Ranger.Tests
{
	public class PictureTests
	{
		/// <summary>A small real JPEG (a colour gradient) in a scratch file.</summary>
		internal static string MakePhoto(int iWidth, int iHeight)
		{
			var abyPixels = new byte[iWidth * iHeight * 3];
			for (int i = 0; i < iWidth * iHeight; i++)
			{
				// Pixel i sits at column i % iWidth and row i / iWidth. Red is the column and
				// green the row, both cast to byte, and blue stays 128. At width 320, column 300
				// wraps to a red of 44.
				abyPixels[i * 3] = (byte)(i % iWidth); abyPixels[i * 3 + 1] = (byte)(i / iWidth); abyPixels[i * 3 + 2] = 128;
			}
			// A fresh GUID name for each call keeps repeated or parallel runs from overwriting
			// each other's photo.
			string sFile = Path.Combine(Path.GetTempPath(), "ranger-tests", Guid.NewGuid().ToString("N") + ".jpg");
			Directory.CreateDirectory(Path.GetDirectoryName(sFile));
			using (var oOut = File.Create(sFile))
			{
				new StbImageWriteSharp.ImageWriter().WriteJpg(abyPixels, iWidth, iHeight, StbImageWriteSharp.ColorComponents.RedGreenBlue, oOut, 90);
			}
			return sFile;
		}

		/// <summary>Logs in, gives the server and the phone one violation (on the server in no lot, so no lot list shows it) and opens its screen.</summary>
		private static int OpenViolation(AppRun oApp, Type oActivity)
		{
			oApp.LogIn();
			// Next excludes its bound, so ids fall in 900000..999998.
			int iViolationID = 900000 + new Random().Next(99999);
			lock (AppRun.Store.Lock)
			{
				AppRun.Store.Violations.Add(new RangerServer.ViolationData { violationID = iViolationID, companyID = 770, status = "OPEN" });
			}
			var oViolation = new Violation { ViolationID = iViolationID, CompanyLotID = 301, License = "PIC123" };
			// The phone-side inserts are async. Running them on the thread pool and blocking on
			// the result lets this synchronous helper finish seeding before the screen opens.
			Task.Run(async () =>
			{
				await TinyIoCContainer.Current.Resolve<ViolationDataModel>().InsertViolations(301, new System.Collections.Generic.List<Violation> { oViolation });
				await new ViolationModel().SetSelectedViolation(oViolation);
			}).GetAwaiter().GetResult();
			// The activity is started on the UI thread, with the current activity as its context.
			oApp.Phone.OnUiThread(() =>
			{
				oApp.Phone.CurrentActivity.StartActivity(new Intent(oApp.Phone.CurrentActivity, oActivity));
				return true;
			});
			oApp.Do("wait 1000");
			return iViolationID;
		}

		private static RangerServer.CloudFile LinkedFile(int iViolationID)
		{
			lock (AppRun.Store.Lock)
			{
				// Returns null until a document with this violation id and a cloud file share a
				// path, which is the condition the polling loops wait on.
				return AppRun.Store.CloudFiles.FirstOrDefault(f => AppRun.Store.Documents.Any(d => d.ViolationID == iViolationID && d.Path == f.Path));
			}
		}

		[Fact]
		public void APhotoAnsweredToTheCameraEndsInTheCloudStoreLinkedToItsViolationWithA128Thumbnail()
		{
			using (var oApp = new AppRun())
			{
				int iViolationID = OpenViolation(oApp, typeof(RangerViolationPictureGridActivity));

				// The camera menu item must raise an image-capture intent, and the "photo" command
				// then answers that intent with the file.
				Assert.Contains("IMAGE_CAPTURE", oApp.Do("menu menu_item_camera"));
				oApp.Do("photo " + MakePhoto(320, 240));
				string sScreen = oApp.WaitFor("image=dropthumb://", 20);

				// The thumbnail's URI on screen carries the violation id between "_V" and "_".
				Assert.Contains("_V" + iViolationID + "_", sScreen);
				// Polls for up to 40 × 250 ms = 10 s for the upload to be linked.
				for (int i = 0; i < 40 && LinkedFile(iViolationID) == null; i++) oApp.Do("wait 250");
				RangerServer.CloudFile oFile = LinkedFile(iViolationID);
				Assert.NotNull(oFile);
				// Substring(1) skips the path's first character, the one that follows
				// "dropthumb:/" in the screen's URI.
				Assert.Contains(oFile.Path.Substring(1), sScreen);

				var oDownloader = new RangerThumbnailImageDownloader(oApp.Phone.Application);
				using (Stream oThumbnail = oDownloader.GetStream("dropthumb:/" + oFile.Path, null))
				{
					// Decoding the stream shows the downloader returns a real image, 128 × 128
					// although the photo was 320 × 240.
					var oImage = StbImageSharp.ImageResult.FromStream(oThumbnail);
					Assert.Equal(128, oImage.Width);
					Assert.Equal(128, oImage.Height);
				}
			}
		}

		[Fact]
		public void ASignatureUploadsAndSetsTheSignedAtTime()
		{
			using (var oApp = new AppRun())
			{
				int iViolationID = OpenViolation(oApp, typeof(RangerViolationSignatureActivity));
				// Before signing, the signed-at text reads "No".
				Assert.Contains("signature_text] TextView \"No\"", oApp.Phone.Screen());

				oApp.Do("tap ranger_pp_violationdetail_signature_fragment_sign_button", "wait 1000", "sign", "tap ranger_pp_violationdetail_signature_edit_fragment_save_button");
				string sScreen = oApp.WaitFor("RangerViolationSignatureActivity");

				// After saving, the text shows a time in 24-hour or AM/PM form, followed by " on
				// ".
				Assert.Matches("signature_text\\] TextView \"[0-9:]+( [AP]M)? on ", sScreen);
				for (int i = 0; i < 40 && LinkedFile(iViolationID) == null; i++) oApp.Do("wait 250");
				RangerServer.CloudFile oFile = LinkedFile(iViolationID);
				Assert.NotNull(oFile);
				// The uploaded signature must begin with the PNG signature bytes.
				Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, oFile.Data.Take(4).ToArray());
			}
		}
	}
}
