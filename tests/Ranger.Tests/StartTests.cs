/*
 * Starts the app fresh and checks the splash's version text and the login fields. It then types
 * into the username field and checks that back from login ends the app.
 */
using Xunit;

namespace Ranger.Tests
{
	public class StartTests
	{
		[Fact]
		public void TheAppStartsWithItsVersionThenShowsLogin()
		{
			using (var oApp = new AppRun())
			{
				Assert.Contains("[splash_version_text] TextView \"Version 1.0 TEST\"", oApp.Phone.Screen());

				string sScreen = oApp.WaitFor("RangerLoginActivity");
				Assert.Contains("[login_fragment_username_edit] EditText", sScreen);
				Assert.Contains("[login_fragment_password_edit] EditText", sScreen);

				Assert.Contains("EditText \"jdoe\"", oApp.Do("type login_fragment_username_edit jdoe"));
				Assert.Contains("the app has ended", oApp.Do("wait 1000", "back"));
			}
		}
	}
}
