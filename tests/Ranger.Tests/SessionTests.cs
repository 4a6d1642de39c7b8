/*
 * Drives login and logout through the app's screens and checks each effect on the server's session
 * records. Some tests must show what a later start does. Those keep the run's DataDir after
 * disposing the run and pass it to Restart, which starts a new run on that data. Logout is reached
 * by picking row 5 of Main's list, after waiting for its "| Log Out |" row.
 */
using System;
using System.Linq;

using QuameFen.Shared.Core.Models.Outbox;
using TinyIoC;
using Xunit;

namespace Ranger.Tests
{
	public class SessionTests
	{
		[Fact]
		public void ALoginStoresTheSessionAndTheNextStartOpensMain()
		{
			string sDataDir;
			using (var oApp = new AppRun())
			{
				Assert.Contains("RangerMainActivity", oApp.LogIn());
				// The login just made is the last session in the store, and it stays open until
				// closed.
				var oSession = AppRun.Store.Sessions.Last();
				Assert.Equal("jdoe", oSession.Username);
				Assert.Equal("PP", oSession.ClientType);
				Assert.Null(oSession.ClosedUtc);
				// Saved before disposal so that Restart can reuse the same stored session.
				sDataDir = oApp.DataDir;
			}
			Assert.Contains("== RangerMainActivity", Restart(sDataDir, "RangerMainActivity"));
		}

		[Fact]
		public void AWrongPasswordStaysOnLoginWithTheServersError()
		{
			using (var oApp = new AppRun())
			{
				oApp.WaitFor("RangerLoginActivity");
				oApp.Do("type login_fragment_username_edit jdoe", "type login_fragment_password_edit nope", "tap login_fragment_login_button");
				string sScreen = oApp.WaitFor("dialog:");
				Assert.Contains("== RangerLoginActivity", sScreen);
				Assert.Contains("dialog: \"Login Failure\" \"Invalid user name or password.\"", sScreen);
			}
		}

		[Fact]
		public void AnEmptyPasswordIsRefusedOnTheScreenWithNoCall()
		{
			using (var oApp = new AppRun())
			{
				oApp.WaitFor("RangerLoginActivity");
				// No password is typed, so the error comes from the screen's own check.
				string sScreen = oApp.Do("type login_fragment_username_edit jdoe", "tap login_fragment_login_button", "wait 500");
				Assert.Contains("dialog: \"Login Error\"", sScreen);
				Assert.Contains("[login_fragment_username_edit] EditText \"jdoe\"", sScreen);
				// The absence of any logcat line from the login method shows the server was never
				// called.
				Assert.DoesNotContain(oApp.Phone.Logcat, s => s.Contains("[SessionModel:ExecuteLogin]"));
			}
		}

		/// <summary>Main lists the seed company's three lots, then App Alerts, App Events and Log Out (row 5).</summary>
		[Fact]
		public void ALogoutClosesTheSessionAndTheNextStartShowsLogin()
		{
			string sDataDir;
			using (var oApp = new AppRun())
			{
				oApp.LogIn();
				var oSession = AppRun.Store.Sessions.Last();
				oApp.WaitFor("| Log Out |");
				oApp.Do("pick android:list 5");
				Assert.Contains("[logout_fragment_logout_text] TextView \"You are logged out.\"", oApp.WaitFor("You are logged out."));
				// The logout has closed the session on the server.
				Assert.NotNull(oSession.ClosedUtc);
				// Tapping the button ends the app, and no crash may have been recorded on the way.
				Assert.Contains("the app has ended", oApp.Do("tap logout_fragment_logout_button"));
				Assert.Empty(oApp.Phone.Crashes);
				sDataDir = oApp.DataDir;
			}
			Assert.Contains("== RangerLoginActivity", Restart(sDataDir, "RangerLoginActivity"));
		}

		[Fact]
		public void ASessionTheServerClosedOpensTheForcedLogout()
		{
			using (var oApp = new AppRun())
			{
				oApp.LogIn();
				lock (AppRun.Store.Lock)
				{
					// Closing the session on the server, under the store's lock, makes the logout
					// report the closed session instead.
					AppRun.Store.Sessions.Last().ClosedUtc = DateTime.UtcNow;
				}
				oApp.WaitFor("| Log Out |");
				oApp.Do("pick android:list 5");
				Assert.Contains("TextView \"Your session was closed, so you are logged out.\"", oApp.WaitFor("Your session was closed"));
			}
		}

		[Fact]
		public void TheLogoutIsRefusedWhileTheOutboxHoldsMessages()
		{
			using (var oApp = new AppRun())
			{
				oApp.LogIn();
				var oOutbox = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
				// The outbox is started here and given a message no sender takes, so it stays
				// pending.
				oOutbox.Start();
				Assert.True(oOutbox.Add("a message no sender takes"));
				// Waits up to 50 × 100 ms = 5 s for the message to count as pending before trying
				// to log out.
				for (int i = 0; i < 50 && oOutbox.GetPendingCount().Result == 0; i++)
				{
					System.Threading.Thread.Sleep(100);
				}
				oApp.WaitFor("| Log Out |");
				oApp.Do("pick android:list 5");
				string sScreen = oApp.WaitFor("dialog:");
				Assert.Contains("dialog: \"Logout Failure\" \"Some work is still waiting to be sent.", sScreen);
				// The refused logout leaves the session open, and OK returns to Main.
				Assert.Null(AppRun.Store.Sessions.Last().ClosedUtc);
				Assert.Contains("== RangerMainActivity", oApp.Do("dialog OK"));
			}
		}

		/// <summary>Starts the app again on the data a run left behind; the screen once sText shows.</summary>
		private static string Restart(string sDataDir, string sText)
		{
			// The using block stops this second run once the text has shown.
			using (var oApp = new AppRun(sDataDir))
			{
				return oApp.WaitFor(sText);
			}
		}
	}
}
