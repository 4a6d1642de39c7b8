using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.Violations;
using Xunit;

namespace Ranger.Tests
{
	/// <summary>
	/// Issue 12: the violation screens on the phone. The lot is selected and its types stored through
	/// the app's own models (as PatrolModel does when a patrol is assigned); the Violations screen is
	/// opened as the LotDetail hub opens it.
	/// </summary>
	public class ViolationScreenTests
	{
		private static AppRun OpenViolations()
		{
			var oApp = new AppRun();
			oApp.LogIn();
			Task.Run(async () =>
			{
				await new PatrolModel().SetSelectedPatrolAndLot(301L);
				await new ViolationModel().ExecuteListDeviceConfigByLot(301L);
			}).Wait();
			oApp.Phone.OnUiThread(() => { oApp.Phone.CurrentActivity.StartActivity(typeof(RangerViolationListActivity)); return 0; });
			oApp.WaitFor("RangerViolationListActivity");
			return oApp;
		}

		[Fact]
		public void AnEmptyRequiredFieldAddsNothing()
		{
			using (var oApp = OpenViolations())
			{
				string sRows = System.Text.RegularExpressions.Regex.Match(oApp.Phone.Screen(), "ListView [0-9]+ rows").Value;
				oApp.Do("menu ranger_menu_item_new");
				oApp.WaitFor("Violation Type");
				oApp.Do("pick ranger_pp_lotdetail_violations_add_fragment_violationtype_spinner 1");
				string sScreen = oApp.Do("tap ranger_pp_lotdetail_violations_add_fragment_add_button");
				Assert.Contains("Please enter a Make/Model, a License Number, or a VIN.", sScreen);
				Assert.Contains("RangerViolationAddActivity", oApp.Do("dialog OK"));
				Assert.Contains(sRows, oApp.Do("wait 1100", "back", "wait 500"));
			}
		}

		[Fact]
		public void ARowOpensTheHubWhoseRowsShowTheViolationAndARangerCannotEditTowStatus()
		{
			using (var oApp = OpenViolations())
			{
				Task.Run(async () =>
				{
					var oModel = new ViolationModel();
					await oModel.CreateViolation("2015", "Red", "Ford", "F150", "XYZ789", "PA", "", 12L, "No parking permit", "");
					await oModel.SetSelectedViolation((await oModel.GetViolations()).First());
					await oModel.UpdateViolationStatus(await oModel.GetViolation(), "WAITING", "");
				}).Wait();
				oApp.Do("menu ranger_menu_item_new", "wait 1100", "back");
				Assert.Contains("Plate: XYZ789 (PA)", oApp.WaitFor("Plate:"));

				Assert.Contains("6 rows", oApp.Do("pick ranger_pp_lotdetail_violations_list_fragment_list 0", "wait 500"));
				Assert.Contains("TextView \"XYZ789 (PA)\"", oApp.Do("pick ranger_shared_category_fragment_list 4", "wait 500"));
				Assert.Contains("TextView \"Waiting\"", oApp.Do("wait 1100", "back", "wait 1100", "pick ranger_shared_category_fragment_list 5", "wait 500"));
				string sScreen = oApp.Do("wait 1100", "back", "wait 1100", "pick ranger_shared_category_fragment_list 2", "wait 500");
				Assert.Contains("RangerViolationTowStatusActivity", sScreen);
				Assert.DoesNotContain("towstatus_fragment_edit_button", sScreen);
			}
		}
	}
}
