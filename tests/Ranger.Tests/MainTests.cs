using Xunit;

namespace Ranger.Tests
{
	public class MainTests
	{
		[Fact]
		public void MainListsTheCompanysLotsThenAlertsEventsAndLogOut()
		{
			using (var oApp = new AppRun())
			{
				oApp.LogIn();
				string sScreen = oApp.WaitFor("| Log Out |");
				// Lots appear in name order with their property name, before the two fixed rows.
				Assert.Contains("0: image=@drawable/ic_action_view_as_list | Oak Street Resident Lot | Oak Street Apartments", sScreen);
				Assert.Contains("1: image=@drawable/ic_action_view_as_list | Riverside Garage | Riverside Plaza", sScreen);
				Assert.Contains("2: image=@drawable/ic_action_view_as_list | Riverside North Lot | Riverside Plaza", sScreen);
				Assert.Contains("3: image=@drawable/ic_action_view_as_list | App Alerts |", sScreen);
				Assert.Contains("4: image=@drawable/ic_action_view_as_list | App Events |", sScreen);
			}
		}

		[Fact]
		public void APickedLotOpensItsHubAndItsSummaryWithDirections()
		{
			using (var oApp = new AppRun())
			{
				oApp.LogIn();
				oApp.WaitFor("| Log Out |");
				// Row 1 is Riverside Garage, per the list order checked in the test above.
				Assert.Contains("== RangerCategoryActivity \"Lot - Riverside Garage\"", oApp.Do("pick android:list 1", "wait 500"));

				string sScreen = oApp.Do("pick ranger_pp_lotdetail_category_fragment_list 0", "wait 500");
				Assert.Contains("[ranger_pp_lotdetail_lotsummary_fragment_lotname_text] TextView \"Riverside Garage\"", sScreen);
				Assert.Contains("[ranger_pp_lotdetail_lotsummary_fragment_address_text] TextView \"104 River Rd", sScreen);
				// Only the intent's start is matched, so the coordinates in the query are not
				// checked.
				Assert.Contains("intent: Intent { act=android.intent.action.VIEW dat=google.navigation:q=", oApp.Do("tap ranger_pp_lotdetail_lotsummary_fragment_drivingdirections_button"));
			}
		}
	}
}
