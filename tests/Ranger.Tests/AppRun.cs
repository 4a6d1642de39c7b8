using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Android.Device;
using Microsoft.AspNetCore.Builder;

namespace Ranger.Tests
{
	/// <summary>
	/// The server stand-in on a loopback port (one for all tests), and the app started on the
	/// stand-in phone pointed at it, as a person would start it.
	/// </summary>
	public sealed class AppRun : IDisposable
	{
		private static WebApplication c_oServer;

		public static string ServerUrl
		{
			get
			{
				if (c_oServer == null)
				{
					c_oServer = RangerServer.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
					c_oServer.StartAsync().GetAwaiter().GetResult();
				}
				return c_oServer.Urls.First();
			}
		}

		public static RangerServer.Store Store { get { return RangerServer.Store.Current; } }

		/// <summary>The ID of the user's open session on the server.</summary>
		public static int OpenSessionID(string sUser = "jdoe")
		{
			lock (Store.Lock)
			{
				return Store.Sessions.Last(s => s.Username == sUser && s.ClosedUtc == null).SessionID;
			}
		}

		public AppRun(string sDataDir = null)
		{
			DataDir = sDataDir ?? Path.Combine(Path.GetTempPath(), "ranger-tests", Guid.NewGuid().ToString("N"));
			// each phone is a new app process: SessionModel's once-per-process login flag starts clear
			typeof(QuameFen.Shared.Core.Models.Session.SessionModel).GetProperty("HandledLoginSuccess", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
			Phone = Phone.Start(typeof(Shared.Droid.Resource).Assembly, DataDir, new Dictionary<string, string> { { "pref_server_host", ServerUrl } });
		}

		public string DataDir { get; private set; }

		public Phone Phone { get; private set; }

		public string Do(params string[] sCommands)
		{
			string sScreen = null;
			foreach (string sCommand in sCommands)
			{
				sScreen = Phone.Do(sCommand);
			}
			return sScreen;
		}

		/// <summary>Repeats `wait` until the screen shows sText, for at most iSeconds.</summary>
		public string WaitFor(string sText, int iSeconds = 15)
		{
			string sScreen = Phone.Screen();
			for (int i = 0; i < iSeconds * 4 && sScreen.Contains(sText) == false; i++)
			{
				sScreen = Phone.Do("wait 250");
			}
			return sScreen;
		}

		public string LogIn(string sUser = "jdoe", string sPassword = "ranger1")
		{
			WaitFor("RangerLoginActivity");
			Do("type login_fragment_username_edit " + sUser, "type login_fragment_password_edit " + sPassword, "tap login_fragment_login_button");
			return WaitFor("RangerMainActivity");
		}

		public void Dispose()
		{
			Phone.Stop();
			// the app's process ends with the phone: its outbox and push connection stop too
			TinyIoC.TinyIoCContainer.Current.Resolve<QuameFen.Shared.Core.Models.Outbox.OutboxBackgroundModel>().PleaseStop();
			TinyIoC.TinyIoCContainer.Current.Resolve<QuameFen.Shared.Core.Models.Push.PushBackgroundModel>().StopPush().Wait();
			TinyIoC.TinyIoCContainer.Current.Resolve<QuameFen.Shared.Core.Models.Dropbox.DropboxBackgroundModel>().HandleMessengerSessionLogout(null).Wait();
			// and its GPS uploads (the model's stop at logout; its 120 s timer would otherwise send under the next phone's session)
			var oGeolocation = TinyIoC.TinyIoCContainer.Current.Resolve<QuameFen.Shared.Core.Models.Geolocation.GeolocationBackgroundModel>();
			((System.Threading.Tasks.Task)oGeolocation.GetType().GetMethod("StopGeolocation", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(oGeolocation, null)).Wait();
		}
	}
}
