/*
 * Checks the server's push hub against the logged-in app. LogInToHub waits for the app's
 * connection to join its session's group. One test pushes a ping and follows its ack and a resend.
 * The other pushes a patrol-job notice for a job that doesn't exist yet, and watches the app's
 * outbox hold the reply until the job is created.
 */
using System.Linq;
using System.Net.Http;
using System.Text;

using QuameFen.Shared.Core.Models.Outbox;
using TinyIoC;
using Xunit;

namespace Ranger.Tests
{
	public class PushTests
	{
		/// <summary>Logs in and waits until the app's push connection has joined the session's group.</summary>
		private static int LogInToHub(AppRun oApp)
		{
			oApp.LogIn();
			int iSessionID = AppRun.OpenSessionID();
			// Polls for up to 60 × 250 ms = 15 s, and then exactly one connection must have
			// joined, not more.
			for (int i = 0; i < 60 && RangerServer.Program.Hub.ConnectionCount(iSessionID) == 0; i++)
			{
				oApp.Do("wait 250");
			}
			Assert.Equal(1, RangerServer.Program.Hub.ConnectionCount(iSessionID));
			return iSessionID;
		}

		[Fact]
		public void APingReachesTheHandlerOnceIsAckedAndItsResendIsDropped()
		{
			using (var oApp = new AppRun())
			{
				int iSessionID = LogInToHub(oApp);

				// Push returns the message object, whose AckedUtc and DeliveredTo are watched
				// below.
				var oMessage = RangerServer.Program.Hub.Push(iSessionID, "PING", null);
				Assert.Contains("dialog: \"SignalR Ping\"", oApp.WaitFor("SignalR Ping"));
				// Answering the dialog is what acks the message.
				oApp.Do("dialog OK");
				for (int i = 0; i < 20 && oMessage.AckedUtc == null; i++)
				{
					oApp.Do("wait 250");
				}
				Assert.NotNull(oMessage.AckedUtc);

				RangerServer.Program.Hub.Resend(oMessage);
				// The resend reaches the app, counting as a second delivery, but no second dialog
				// shows within 4 s.
				Assert.DoesNotContain("SignalR Ping", oApp.Do("wait 4000"));
				Assert.Equal(2, oMessage.DeliveredTo.Count);
			}
		}

		[Fact]
		public void AQueuedMessageStaysWhileTheServerRefusesItAndIsSentOnceItAccepts()
		{
			using (var oApp = new AppRun())
			{
				int iSessionID = LogInToHub(oApp);
				OutboxBackgroundModel oOutbox = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();

				// the patrol job the next request creates: until then getByID answers "unknown patrol job"
				int iJobID;
				lock (AppRun.Store.Lock)
				{
					// One more than the highest job id, or 8001 when the store has no jobs.
					iJobID = AppRun.Store.PatrolJobs.Select(j => j.id).DefaultIfEmpty(8000).Max() + 1;
				}
				RangerServer.Program.Hub.Push(iSessionID, "PPSJA", iJobID.ToString());
				oApp.Do("wait 4000");
				// After 4 s the reply is still pending and no patrol alert has shown.
				Assert.Equal(1, oOutbox.GetPendingCount().Result);
				Assert.DoesNotContain("New Patrol", oApp.Phone.Screen());

				using (var oClient = new HttpClient())
				{
					string sRequest = "{\"req\":{\"SessionID\":" + iSessionID + ",\"CompanyLotID\":301,\"AllLotsInProperty\":false}}";
					// Creating the patrol job through the web service lets the outbox's next retry
					// succeed.
					oClient.PostAsync(AppRun.ServerUrl + "/pp/patrolJobService.asmx/saveFromSession", new StringContent(sRequest, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
				}
				Assert.Contains("Patrol Job ID: " + iJobID, oApp.WaitFor("New Patrol"));
				for (int i = 0; i < 40 && oOutbox.GetPendingCount().Result != 0; i++)
				{
					oApp.Do("wait 250");
				}
				Assert.Equal(0, oOutbox.GetPendingCount().Result);
				lock (AppRun.Store.Lock)
				{
					// The sent message must record a patrol status for the job with a GPS block.
					Assert.Contains(AppRun.Store.PatrolStatuses, s => s.PatrolJobID == iJobID && s.GPS != null);
				}
			}
		}
	}
}
