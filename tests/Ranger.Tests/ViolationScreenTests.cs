/*
 * Walks the violation screens end to end. OpenViolations requests a patrol for the lot and lands
 * on its violation list. AddViolation fills in the add form and polls the server store for the
 * plate. OpenViolation waits for the server id to show, refreshes the list and opens the plate's
 * row. Each test then edits one part and uses WaitUntil to poll the server's copy, the live object
 * AddViolation returns. Dismiss clears the alerts pushes raise, and Row reads a spinner's row
 * number off the screen text so that picks go by label.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Ranger.Tests
{
	/// <summary>
	/// The violation screens on the phone, reached as a new user reaches them: Main, the
	/// lot Riverside North Lot (301), a patrol requested for it (assigned by the push, which stores
	/// the lot's violation types), then the hub's Violations row. Plates are the test's own, so
	/// violations other tests left on the lot don't matter.
	/// </summary>
	public class ViolationScreenTests
	{
		private static string NewPlate()
		{
			// "T" plus six upper-case hex digits, such as "T3FA09C", so each test finds its own
			// violation by plate.
			return "T" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpperInvariant();
		}

		/// <summary>Requests a patrol for lot 301 and opens its Violations screen.</summary>
		private static AppRun OpenViolations(AppRun oApp)
		{
			oApp.WaitFor("| Riverside North Lot |");
			// Row 2 of Main, then category rows 1 and 4, follow each list's order, and the waits
			// give each screen time to open.
			oApp.Do("pick android:list 2", "wait 500", "pick ranger_pp_lotdetail_category_fragment_list 1", "wait 500",
				"tap ranger_pp_lotdetail_patrolassignment_fragment_assignment_button", "wait 500",
				"tap ranger_pp_lotdetail_patrolassignment_request_fragment_submit_button");
			oApp.WaitFor("dialog: \"New Patrol\"");
			// The patrol dialog must be answered before going back to the lot and opening its
			// violations.
			oApp.Do("dialog OK", "wait 1000", "back", "wait 500", "pick ranger_pp_lotdetail_category_fragment_list 4");
			oApp.WaitFor("RangerViolationListActivity");
			return oApp;
		}

		/// <summary>Adds a violation of the lot's type row iType (1 fire lane, 2 permit, 3 reserved: WAITING) and returns the server's copy once sent.</summary>
		private static RangerServer.ViolationData AddViolation(AppRun oApp, string sPlate, int iType)
		{
			oApp.Do("wait 1100", "menu ranger_menu_item_new");
			oApp.WaitFor("Violation Type");
			oApp.Do("type ranger_pp_lotdetail_violations_add_fragment_licensenumber_edit " + sPlate,
				"pick ranger_pp_lotdetail_violations_add_fragment_licensestate_spinner 38",
				"pick ranger_pp_lotdetail_violations_add_fragment_violationtype_spinner " + iType,
				"tap ranger_pp_lotdetail_violations_add_fragment_add_button");
			oApp.WaitFor("== RangerViolationListActivity");
			RangerServer.ViolationData oViolation = null;
			// Polls for up to 60 × 250 ms = 15 s, and returns null if the plate never reaches the
			// server.
			for (int i = 0; i < 60 && (oViolation = AppRun.Store.Violations.LastOrDefault(v => v.license == sPlate)) == null; i++) Thread.Sleep(250);
			return oViolation;
		}

		/// <summary>Waits until the list shows the plate's row as sent (its "Violation ID" line), opens it and returns the hub.</summary>
		private static string OpenViolation(AppRun oApp, RangerServer.ViolationData oViolation)
		{
			// The list shows a "Violation ID" line only once the server's id has come back. Alerts
			// raised in the meantime are dismissed first.
			Dismiss(oApp, oApp.WaitFor("Violation ID: " + oViolation.violationID + "\\n"));
			// Leaving and reopening the category refreshes the list. The regex takes the row
			// number from the line naming the plate, so "3: T3FA09C ..." gives "3".
			string sRow = Regex.Match(oApp.Do("wait 1100", "back", "wait 1100", "pick ranger_pp_lotdetail_category_fragment_list 4", "wait 500"), "([0-9]+): [^\n]*" + oViolation.license).Groups[1].Value;
			return oApp.Do("pick ranger_pp_lotdetail_violations_list_fragment_list " + sRow, "wait 500");
		}

		/// <summary>Answers OK to the alerts the pushes opened (Violation Added / Updated).</summary>
		private static string Dismiss(AppRun oApp, string sScreen)
		{
			// Multiline lets ^ match at the start of any line. The loop answers OK while any
			// dialog is up and returns the screen after the last one.
			while (Regex.IsMatch(sScreen, "^dialog: ", RegexOptions.Multiline))
			{
				sScreen = oApp.Do("dialog OK");
			}
			return sScreen;
		}

		private static void WaitUntil(Func<bool> fDone)
		{
			// Gives up after 15 s without failing, so the assertion that follows decides the
			// outcome.
			for (int i = 0; i < 60 && fDone() == false; i++) Thread.Sleep(250);
		}

		[Fact]
		public void AnAddedViolationIsSentGetsItsServerIdFromThePushAndShowsItsPositionOnTheMap()
		{
			using (var oApp = new AppRun())
			{
				oApp.LogIn();
				// The fake position set before adding is what the server records and the map
				// shows.
				oApp.Do("gps 39.9531 -75.1640");
				var oViolation = AddViolation(OpenViolations(oApp), NewPlate(), 1);
				// The server stores the latitude as a hemisphere letter followed by the value.
				Assert.Equal("N 39.9531", oViolation.GPS.Latitude);

				// The violation's hub lists 6 rows. Row 4 opens the summary and row 3 the map.
				Assert.Contains("6 rows", OpenViolation(oApp, oViolation));
				string sScreen = oApp.Do("pick ranger_shared_category_fragment_list 4", "wait 500");
				Assert.Contains("[ranger_pp_violationdetail_violationsummary_fragment_violationid_text] TextView \"" + oViolation.violationID + "\"", sScreen);
				Assert.Contains("violationsummary_fragment_edit_button", sScreen);
				// The marker's coordinates are shown with five decimals.
				Assert.Contains("markers: 0: 39.95310,-75.16400", oApp.Do("wait 1100", "back", "wait 1100", "pick ranger_shared_category_fragment_list 3", "wait 1000"));
			}
		}

		[Fact]
		public void StatusAndSummaryEditsReachTheServer()
		{
			using (var oApp = new AppRun())
			{
				oApp.LogIn();
				var oViolation = AddViolation(OpenViolations(oApp), NewPlate(), 1);
				OpenViolation(oApp, oViolation);

				// Status row 0 shows as "Fixed" on screen and is stored as "FIXED" on the server.
				oApp.Do("pick ranger_shared_category_fragment_list 5", "wait 500", "tap ranger_pp_violationdetail_violationstatus_fragment_edit_button", "wait 500",
					"pick ranger_pp_violationdetail_violationstatus_edit_fragment_status_spinner 0", "type ranger_pp_violationdetail_violationstatus_edit_fragment_drivernotes_text Moved",
					"tap ranger_pp_violationdetail_violationstatus_edit_fragment_save_button");
				Assert.Contains("TextView \"Fixed\"", oApp.WaitFor("== RangerViolationStatusActivity"));
				WaitUntil(() => oViolation.status == "FIXED");
				Assert.Equal("Moved", oViolation.driverNotes);

				// Pushes for the update can open alerts, and these must be cleared before leaving
				// the screen.
				Dismiss(oApp, oApp.Do("wait 1000"));
				oApp.Do("wait 1100", "back", "wait 1100", "pick ranger_shared_category_fragment_list 4", "wait 500", "tap ranger_pp_violationdetail_violationsummary_fragment_edit_button", "wait 500",
					"type ranger_pp_violationdetail_violationsummary_edit_fragment_casenumber_edit C-77", "tap ranger_pp_violationdetail_violationsummary_edit_fragment_save_button");
				Assert.Contains("TextView \"C-77\"", oApp.WaitFor("== RangerViolationSummaryActivity"));
				WaitUntil(() => oViolation.caseNumber == "C-77");
				Assert.Equal("C-77", oViolation.caseNumber);
			}
		}

		[Fact]
		public void ADriverEditsAWaitingViolationsTowStatusUpToTheImpoundLot()
		{
			using (var oApp = new AppRun())
			{
				oApp.WaitFor("RangerLoginActivity");
				// This login uses company, truck, driver and PIN instead of LogIn, as the driver
				// whose tow status edits are tested.
				oApp.Do("tap login_fragment_radio_driver", "type login_fragment_company_edit ACME", "type login_fragment_truck_edit T12",
					"type login_fragment_driver_edit D7", "type login_fragment_pin_edit 4321", "tap login_fragment_login_button");
				oApp.WaitFor("RangerMainActivity");
				// Type row 3 creates the violation as WAITING.
				var oViolation = AddViolation(OpenViolations(oApp), NewPlate(), 3);
				Assert.Equal("WAITING", oViolation.status);
				OpenViolation(oApp, oViolation);

				oApp.Do("pick ranger_shared_category_fragment_list 2", "wait 500", "tap ranger_pp_violationdetail_towstatus_fragment_edit_button", "wait 500");
				// The status spinner's rows are read from the screen, so "Hooked" is picked by
				// name.
				string sScreen = oApp.Do("screen");
				oApp.Do("pick ranger_pp_violationdetail_towstatus_edit_fragment_status_spinner " + Row(sScreen, "towstatus_edit_fragment_status_spinner", "Hooked"),
					"tap ranger_pp_violationdetail_towstatus_edit_fragment_save_button");
				WaitUntil(() => oViolation.towJobStatusID == 1005);
				// The truck number the driver logged in with is stored on the tow job.
				Assert.Equal("T12", oViolation.towJobAssignedTruckNumber);

				Dismiss(oApp, oApp.WaitFor("== RangerViolationTowStatusActivity"));
				sScreen = oApp.Do("wait 1100", "tap ranger_pp_violationdetail_towstatus_fragment_edit_button", "wait 500");
				oApp.Do("pick ranger_pp_violationdetail_towstatus_edit_fragment_status_spinner " + Row(sScreen, "towstatus_edit_fragment_status_spinner", "Dropped"), "wait 300");
				// The screen is read again after "Dropped" is picked, so the lot spinner's rows
				// are read from the current screen.
				sScreen = oApp.Do("screen");
				oApp.Do("pick ranger_pp_violationdetail_towstatus_edit_fragment_lot_spinner " + Row(sScreen, "towstatus_edit_fragment_lot_spinner", "Main St Impound"),
					"tap ranger_pp_violationdetail_towstatus_edit_fragment_save_button");
				WaitUntil(() => oViolation.towJobStatusID == 1018);
				Assert.Equal(5L, oViolation.towJobLotID);
			}
		}

		/// <summary>The row number of sText in the spinner whose id ends in sSpinner.</summary>
		private static int Row(string sScreen, string sSpinner, string sText)
		{
			// Captures the lines after the spinner's own line that begin with four spaces, which
			// are its rows. For "    0: Waiting\n    1: Hooked\n", the text "Hooked" yields 1. If
			// sText is absent, int.Parse gets an empty string and throws.
			string sRows = Regex.Match(sScreen, sSpinner + "\\][^\n]*\n((    [^\n]*\n)*)").Groups[1].Value;
			return int.Parse(Regex.Match(sRows, "([0-9]+): " + sText).Groups[1].Value);
		}

		[Fact]
		public void AnEmptyRequiredFieldAddsNothing()
		{
			using (var oApp = new AppRun())
			{
				oApp.LogIn();
				OpenViolations(oApp);
				int iCount = AppRun.Store.Violations.Count;
				oApp.Do("wait 1100", "menu ranger_menu_item_new");
				oApp.WaitFor("Violation Type");
				// Only the type is chosen, so make, model, license and VIN are all left empty.
				oApp.Do("pick ranger_pp_lotdetail_violations_add_fragment_violationtype_spinner 1");
				string sScreen = oApp.Do("tap ranger_pp_lotdetail_violations_add_fragment_add_button");
				Assert.Contains("Please enter a Make/Model, a License Number, or a VIN.", sScreen);
				Assert.Contains("RangerViolationAddActivity", oApp.Do("dialog OK"));
				oApp.Do("wait 1100", "back", "wait 1000");
				// Going back after the refusal must leave the server's violation count unchanged.
				Assert.Equal(iCount, AppRun.Store.Violations.Count);
			}
		}

		[Fact]
		public void ARangerCannotEditAWaitingViolationsTowStatus()
		{
			using (var oApp = new AppRun())
			{
				oApp.LogIn();
				var oViolation = AddViolation(OpenViolations(oApp), NewPlate(), 3);
				Assert.Equal("WAITING", oViolation.status);
				OpenViolation(oApp, oViolation);
				string sScreen = oApp.Do("pick ranger_shared_category_fragment_list 2", "wait 500");
				Assert.Contains("RangerViolationTowStatusActivity", sScreen);
				// A user login reaches the tow status screen, but without its edit button.
				Assert.DoesNotContain("towstatus_fragment_edit_button", sScreen);
			}
		}
	}
}
