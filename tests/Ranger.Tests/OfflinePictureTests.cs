using System.Linq;

using Xunit;

namespace Ranger.Tests
{
	/// <summary>
	/// A photo taken while the violation has only its offline id is re-filed under
	/// the server's id when the server's copy arrives by the push, then uploaded and linked to it.
	/// </summary>
	public class OfflinePictureTests
	{
		/// <summary>Opens the picture grid of the listed violation with plate OFF123 (other tests may have left violations on the lot).</summary>
		private static void OpenPictures(AppRun oApp)
		{
			string sRow = System.Text.RegularExpressions.Regex.Match(oApp.Do("wait 500"), "([0-9]+): [^\n]*OFF123").Groups[1].Value;
			oApp.Do("pick ranger_pp_lotdetail_violations_list_fragment_list " + sRow, "wait 500", "pick ranger_shared_category_fragment_list 0", "wait 500");
		}

		[Fact]
		public void APhotoOfAViolationMadeWithoutNetworkEndsLinkedToTheServersViolation()
		{
			using (var oApp = new AppRun())
			{
				PatrolTests.RequestPatrol(oApp);
				oApp.Do("pick ranger_pp_lotdetail_category_fragment_list 4", "wait 500");

				// no coverage: the violation is kept with its offline id, its `save` stays in the outbox
				oApp.Do("network off", "menu ranger_menu_item_new", "wait 1000",
					"type ranger_pp_lotdetail_violations_add_fragment_licensenumber_edit OFF123",
					"pick ranger_pp_lotdetail_violations_add_fragment_violationtype_spinner 2",
					"tap ranger_pp_lotdetail_violations_add_fragment_add_button", "wait 1000");
				OpenPictures(oApp);
				oApp.Do("menu menu_item_camera", "photo " + PictureTests.MakePhoto(320, 240));
				string sScreen = oApp.WaitFor("image=dropthumb://");
				Assert.Contains("_TG", sScreen);
				Assert.DoesNotContain(AppRun.Store.Violations, v => v.license == "OFF123");

				// coverage again; the next change the ranger makes (patrol Enroute) sends the queue
				oApp.Do("network on", "wait 1100", "back", "wait 1100", "back", "wait 1100", "back", "wait 500",
					"pick ranger_pp_lotdetail_category_fragment_list 2", "wait 500", "tap ranger_pp_lotdetail_patrolstatus_fragment_edit_button", "wait 500",
					"pick ranger_pp_lotdetail_patrolstatus_edit_fragment_status_spinner 0", "tap ranger_pp_lotdetail_patrolstatus_edit_fragment_save_button");
				oApp.WaitFor("dialog: \"Violation Added\"");
				var oViolation = AppRun.Store.Violations.Single(v => v.license == "OFF123");

				// a second photo of the (now numbered) violation starts the uploader: both files go up under the server id
				oApp.Do("dialog OK", "wait 1100", "back", "wait 500", "pick ranger_pp_lotdetail_category_fragment_list 4");
				OpenPictures(oApp);
				oApp.Do("menu menu_item_camera", "photo " + PictureTests.MakePhoto(320, 240));
				for (int i = 0; i < 60 && AppRun.Store.Documents.Count(d => d.ViolationID == oViolation.violationID) < 2; i++) oApp.Do("wait 250");
				lock (AppRun.Store.Lock)
				{
					var oPaths = AppRun.Store.Documents.Where(d => d.ViolationID == oViolation.violationID).Select(d => d.Path).ToList();
					Assert.Equal(2, oPaths.Count);
					Assert.All(oPaths, p => Assert.Contains("_V" + oViolation.violationID + "_", p));
					Assert.All(oPaths, p => Assert.Contains(AppRun.Store.CloudFiles, f => f.Path == p));
					// closed on the server, so lot lists of later tests don't show it
					oViolation.status = "CANCELLED";
				}
			}
		}
	}
}
