using System;
using System.Linq;

using Xunit;

namespace Ranger.Tests
{
	public class GpsAlertEventTests
	{
		/// <summary>
		/// Counts fixes by exact latitude match, so callers pass the same double the phone was
		/// given.
		/// </summary>
		private static int FixCount(long lSessionID, double dLatitude)
		{
			lock (AppRun.Store.Lock)
			{
				return AppRun.Store.GpsFixes.Count(f => f.SessionID == lSessionID && f.Latitude == dLatitude);
			}
		}

		[Fact]
		public void AFixFarEnoughFromTheLastIsUploadedAndOneTooNearIsNot()
		{
			using (var oApp = new AppRun())
			{
				oApp.LogIn();
				// The session just opened by this login is the newest in the Store.
				long lSessionID = AppRun.Store.Sessions.Last().SessionID;
				// the login upload (no fix yet), then the first fix is only the baseline
				oApp.Do("wait 1000", "gps 40.7128 -74.0060", "wait 500");
				// 3 km north of it: uploaded at once
				oApp.Do("gps 40.7400 -74.0060");
				// Polls for at most 40 × 250 ms = 10 s.
				for (int i = 0; i < 40 && FixCount(lSessionID, 40.74) == 0; i++)
				{
					oApp.Do("wait 250");
				}
				// 40.7128 to 40.74 is 0.0272° of latitude, about 3.0 km at roughly 111 km per
				// degree.
				Assert.Equal(1, FixCount(lSessionID, 40.74));
				// 1 km further: below 1609 m, not uploaded
				oApp.Do("gps 40.7490 -74.0060", "wait 2000");
				// 40.74 to 40.749 is 0.009°, about 1.0 km, under the 1609 m threshold.
				Assert.Equal(0, FixCount(lSessionID, 40.749));
				// Two fixes for the session: the login upload and the one at 40.74.
				Assert.Equal(2, AppRun.Store.GpsFixes.Count(f => f.SessionID == lSessionID));
			}
		}

		[Fact]
		public void APingPushIsListedInAppAlerts()
		{
			using (var oApp = new AppRun())
			{
				oApp.LogIn();
				oApp.WaitFor("| Log Out |");
				long lSessionID = AppRun.Store.Sessions.Last().SessionID;
				Assert.Contains("ListView 0 rows", oApp.Do("pick android:list 3", "wait 1000"));
				// Waits at most 60 × 250 ms = 15 s for the phone's push connection, so the push
				// below is not sent to nobody.
				for (int i = 0; i < 60 && RangerServer.Program.Hub.ConnectionCount(lSessionID) == 0; i++)
				{
					oApp.Do("wait 250");
				}

				RangerServer.Program.Hub.Push(lSessionID, "PING", null);
				Assert.Contains("dialog: \"SignalR Ping\"", oApp.WaitFor("SignalR Ping"));
				Assert.Contains(oApp.Phone.Events, e => e.StartsWith("vibrate"));

				string sScreen = oApp.Do("dialog OK", "menu ranger_menu_item_refresh", "wait 1000");
				Assert.Contains("ListView 1 rows", sScreen);
				Assert.Contains("SignalR Ping | Received at", sScreen);
			}
		}

		[Fact]
		public void AnEventUploadedFromAppEventsReachesTheServer()
		{
			using (var oApp = new AppRun())
			{
				oApp.LogIn();
				oApp.WaitFor("| Log Out |");
				// Row 4 opens App Events; the subject is the first row's text after "0: " up to
				// the next " | ".
				string sRow = oApp.Do("pick android:list 4", "wait 1000").Split('\n').First(l => l.Contains("0: "));
				string sSubject = sRow.Substring(sRow.IndexOf("0: ") + 3).Split(" | ")[0];
				int iEvents = AppRun.Store.Events.Count;

				oApp.Do("pick appevents_list_fragment_list 0", "dialog Yes");
				Assert.Contains("Upload Successful", oApp.WaitFor("Upload Successful"));
				// Exactly one new event reached the server, and its text carries the picked
				// subject.
				Assert.Equal(iEvents + 1, AppRun.Store.Events.Count);
				Assert.Contains(sSubject, AppRun.Store.Events.Last().ToString());
			}
		}
	}
}
