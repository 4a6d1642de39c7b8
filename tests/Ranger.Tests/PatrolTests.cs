/*
 * End-to-end tests that drive the app through AppRun's scripted commands (pick, tap, wait, dialog,
 * back, network, gps, screen) and then check what RangerServer stored in the shared AppRun.Store.
 * RequestPatrol is the common setup: it logs in, opens lot 301, submits a request, accepts the
 * dialog raised once the push assigns the job, and hands back that job. Each test then follows
 * that job through its status screen, an unassignment push, manual status edits, or geofence
 * crossings. Server state arrives asynchronously, so results are polled in short sleeps with a
 * bounded number of tries.
 */
using System.Linq;
using System.Threading;

using Xunit;

namespace Ranger.Tests
{
	/// <summary>
	/// A patrol requested for a lot, assigned by the server's push, its status set by hand
	/// and by the lot's geofence.
	/// </summary>
	public class PatrolTests
	{
		/// <summary>Requests a patrol for Riverside North Lot (301) and returns its job once the push has assigned it.</summary>
		internal static RangerServer.PatrolData RequestPatrol(AppRun oApp)
		{
			oApp.LogIn();
			// Waits for the lot row to be on screen before the list is picked by index.
			oApp.WaitFor("| Riverside North Lot |");
			oApp.Do("pick android:list 2", "wait 500", "pick ranger_pp_lotdetail_category_fragment_list 1", "wait 500",
				"tap ranger_pp_lotdetail_patrolassignment_fragment_assignment_button", "wait 500",
				"tap ranger_pp_lotdetail_patrolassignment_request_fragment_submit_button");
			// This dialog appears only after the server's push has assigned the new patrol.
			oApp.WaitFor("dialog: \"New Patrol\"");
			oApp.Do("dialog OK", "wait 1000", "back", "wait 500");
			// Last takes the newest job for lot 301, since the static store can still hold jobs
			// from earlier tests.
			return AppRun.Store.PatrolJobs.Last(j => j.companyLotID == 301);
		}

		private static string[] StatusesOf(RangerServer.PatrolData oJob)
		{
			// Returns the job's status history in the order the server stored it.
			return AppRun.Store.PatrolStatuses.Where(s => s.PatrolJobID == oJob.id).Select(s => s.Status).ToArray();
		}

		[Fact]
		public void ARequestLeadsThroughThePushToAStoredAssignedPatrol()
		{
			using (var oApp = new AppRun())
			{
				var oJob = RequestPatrol(oApp);
				Assert.Equal("jdoe", oJob.assignedUsername);

				string sScreen = oApp.Do("screen");
				// Once a patrol is assigned, the lot's category list shows Patrol Status at
				// position 2.
				Assert.Contains("2: image=@drawable/ic_action_view_as_list | Patrol Status |", sScreen);
				Assert.Contains("[ranger_pp_lotdetail_patrolstatus_fragment_status_text] TextView \"Assigned\"", oApp.Do("pick ranger_pp_lotdetail_category_fragment_list 2", "wait 500"));
				Assert.Contains("[ranger_pp_lotdetail_patroldetail_fragment_patroljobid_text] TextView \"" + oJob.id + "\"", oApp.Do("wait 1000", "back", "wait 500", "pick ranger_pp_lotdetail_category_fragment_list 3", "wait 500"));
				Assert.Contains("Parked in fire lane | SAFETY", oApp.Do("wait 1000", "back", "wait 500", "pick ranger_pp_lotdetail_category_fragment_list 5", "wait 1000"));

				// a request made without coverage (Riverside Garage) stays queued and goes with the next one (Oak Street)
				int iGarageJobs = AppRun.Store.PatrolJobs.Count(j => j.companyLotID == 302);
				// Counts are taken before the new requests so the check below measures only jobs
				// added by them.
				int iOakJobs = AppRun.Store.PatrolJobs.Count(j => j.companyLotID == 303);
				// Picks list entry 1 (the Garage) and submits with the network off, then turns it
				// back on and submits for entry 0 (Oak Street).
				oApp.Do("back", "wait 500", "back", "wait 500", "pick android:list 1", "wait 500", "pick ranger_pp_lotdetail_category_fragment_list 1", "wait 500",
					"tap ranger_pp_lotdetail_patrolassignment_fragment_assignment_button", "wait 500", "network off",
					"tap ranger_pp_lotdetail_patrolassignment_request_fragment_submit_button", "wait 1000", "network on", "back", "wait 500", "back", "wait 500",
					"pick android:list 0", "wait 500", "pick ranger_pp_lotdetail_category_fragment_list 1", "wait 500",
					"tap ranger_pp_lotdetail_patrolassignment_fragment_assignment_button", "wait 500",
					"tap ranger_pp_lotdetail_patrolassignment_request_fragment_submit_button");
				// Polls up to 40 × 250 ms = 10 s for the Oak Street job to reach the server, by
				// which time the queued Garage request should have gone too.
				for (int i = 0; i < 40 && AppRun.Store.PatrolJobs.Count(j => j.companyLotID == 303) == iOakJobs; i++) Thread.Sleep(250);
				// Exactly one new Garage job: the queued request was sent once, neither lost nor
				// doubled.
				Assert.Equal(iGarageJobs + 1, AppRun.Store.PatrolJobs.Count(j => j.companyLotID == 302));
			}
		}

		[Fact]
		public void TheFocusedPatrolsUnassignmentBouncesHomeAfterOK()
		{
			using (var oApp = new AppRun())
			{
				var oJob = RequestPatrol(oApp);
				oApp.Do("pick ranger_pp_lotdetail_category_fragment_list 2", "wait 500");
				int iSessionID = AppRun.OpenSessionID();
				// Pushes the unassign code with the job id to the open session while the patrol's
				// status screen is in front.
				RangerServer.Program.Hub.Push(iSessionID, "PPSJU", oJob.id.ToString());
				Assert.Contains("== RangerPatrolStatusActivity", oApp.WaitFor("dialog: \"Unassigned Patrol\""));
				Assert.Contains("== RangerMainActivity", oApp.Do("dialog OK", "wait 1000"));
			}
		}

		[Fact]
		public void AStatusEditReachesTheServer()
		{
			using (var oApp = new AppRun())
			{
				var oJob = RequestPatrol(oApp);
				// Spinner entry 0 is the first offered next status: from Assigned it gives
				// Enroute, and the repeat below from Enroute gives Arrived.
				oApp.Do("pick ranger_pp_lotdetail_category_fragment_list 2", "wait 500", "tap ranger_pp_lotdetail_patrolstatus_fragment_edit_button", "wait 500",
					"pick ranger_pp_lotdetail_patrolstatus_edit_fragment_status_spinner 0", "tap ranger_pp_lotdetail_patrolstatus_edit_fragment_save_button");
				Assert.Contains("TextView \"Enroute\"", oApp.WaitFor("== RangerPatrolStatusActivity"));
				oApp.Do("wait 1000", "tap ranger_pp_lotdetail_patrolstatus_fragment_edit_button", "wait 500",
					"pick ranger_pp_lotdetail_patrolstatus_edit_fragment_status_spinner 0", "tap ranger_pp_lotdetail_patrolstatus_edit_fragment_save_button");
				Assert.Contains("TextView \"Arrived\"", oApp.WaitFor("== RangerPatrolStatusActivity"));

				// The job object is updated in place by the server, so it is polled for up to 20 ×
				// 250 ms = 5 s.
				for (int i = 0; i < 20 && oJob.status != "ARRIVED"; i++) Thread.Sleep(250);
				Assert.Equal("ARRIVED", oJob.status);
				// The history still holds ENROUTE even though the current status has moved on to
				// ARRIVED.
				Assert.Contains("ENROUTE", StatusesOf(oJob));
			}
		}

		[Fact]
		public void EnteringThenLeavingTheGeofenceMarksArrivedThenDeparted()
		{
			using (var oApp = new AppRun())
			{
				var oJob = RequestPatrol(oApp);
				// A point inside the lot's fence; statuses set by the geofence carry a leading
				// "@", which sets them apart from manual ones.
				oApp.Do("gps 39.9531 -75.1640");
				for (int i = 0; i < 40 && oJob.status != "@ARRIVED"; i++) Thread.Sleep(250);
				Assert.Equal("@ARRIVED", oJob.status);

				// the monitor checks at most every 30 s
				Thread.Sleep(30500);
				// The latitude moves 0.0169° north (39.9700 − 39.9531), about 1.9 km, which puts
				// the device outside the fence.
				oApp.Do("gps 39.9700 -75.1640");
				for (int i = 0; i < 40 && oJob.status != "@DEPARTED"; i++) Thread.Sleep(250);
				Assert.Equal(new[] { "@ARRIVED", "@DEPARTED" }, StatusesOf(oJob).Where(s => s.StartsWith("@")));

				// the finished patrol's fence stays finished: coming back marks no second arrival
				Thread.Sleep(30500);
				oApp.Do("gps 39.9531 -75.1640");
				// Waits up to 10 s for a third "@" status; the loop ends early only if one turns
				// up.
				for (int i = 0; i < 40 && StatusesOf(oJob).Count(s => s.StartsWith("@")) < 3; i++) Thread.Sleep(250);
				Assert.Equal(new[] { "@ARRIVED", "@DEPARTED" }, StatusesOf(oJob).Where(s => s.StartsWith("@")));
			}
		}
	}
}
