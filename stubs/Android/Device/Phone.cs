// Stands in for the Android device itself: starts the app, runs its activities on one UI thread, and answers typed commands with the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Fragment = Android.Support.V4.App.Fragment;

namespace Android.Device
{
	/// <summary>
	/// The stand-in phone. Start it with the app assembly, then drive it with typed commands (Do), one
	/// per line, each answered by the printed screen. The app's timers and background work go on between commands.
	/// </summary>
	public sealed partial class Phone
	{
		private const int LIFE_CREATED = 1;
		private const int LIFE_STARTED = 2;
		private const int LIFE_RESUMED = 3;

		private readonly List<Activity> m_oStack = new List<Activity>();
		private readonly Dictionary<Activity, int> m_oLife = new Dictionary<Activity, int>();
		private readonly Dictionary<Activity, Fragment> m_oRequestingFragments = new Dictionary<Activity, Fragment>();
		private readonly Dictionary<string, SharedPreferences> m_oPreferences = new Dictionary<string, SharedPreferences>();
		private readonly List<Dialog> m_oDialogs = new List<Dialog>();
		private readonly List<string> m_oToasts = new List<string>();
		private readonly List<Intent> m_oIntents = new List<Intent>();
		private readonly List<string> m_oNotifications = new List<string>();
		private readonly List<string> m_oEvents = new List<string>();
		private readonly List<string> m_oCrashes = new List<string>();
		private readonly List<string> m_oLog = new List<string>();
		private readonly List<string> m_oUnprinted = new List<string>();
		private readonly List<Xamarin.Geolocation.Geolocator> m_oGeolocators = new List<Xamarin.Geolocation.Geolocator>();
		private PendingOutside m_oPendingOutside;
		private TaskCompletionSource<ZXing.Result> m_oPendingScan;

		private sealed class PendingOutside
		{
			internal Activity Caller;
			internal Fragment Fragment;
			internal int RequestCode;
			internal Intent Intent;
		}

		/// <summary>The phone the app runs on (the last one started).</summary>
		public static Phone Current { get; private set; }

		private Phone(Assembly oAppAssembly, string sDataDir)
		{
			AppAssembly = oAppAssembly;
			DataDir = Path.GetFullPath(sDataDir);
			ResourceTable = new ResourceTable(oAppAssembly);
			Inflater = new Inflater(ResourceTable);
			PackageName = oAppAssembly.GetName().Name.ToLowerInvariant();
			VersionName = oAppAssembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion?.Split('+')[0]
				?? oAppAssembly.GetName().Version?.ToString() ?? "1.0";
			ReadManifest();
			SettleMillis = 5000;
		}

		#region Public surface

		public Assembly AppAssembly { get; private set; }
		public string DataDir { get; private set; }
		public string PackageName { get; private set; }
		public string VersionName { get; private set; }
		public string AppLabel { get; private set; }
		public Application Application { get; private set; }
		public ResourceTable ResourceTable { get; private set; }
		public Inflater Inflater { get; private set; }
		public UiLoop Loop { get; private set; }
		public bool HasEnded { get; private set; }

		/// <summary>How long a command waits at most for the app to finish what it started (ms).</summary>
		public int SettleMillis { get; set; }

		public Android.Media.RingerMode RingerMode { get; set; } = Android.Media.RingerMode.Normal;

		/// <summary>Off: the phone has no data connection (command `network off|on`); the app's web calls fail.</summary>
		public bool NetworkOn { get; set; } = true;

		/// <summary>The activity on top (null once the app has ended).</summary>
		public Activity CurrentActivity
		{
			get { return m_oStack.LastOrDefault(); }
		}

		public IReadOnlyList<Activity> Activities { get { return m_oStack.ToList(); } }
		public IReadOnlyList<Dialog> OpenDialogs { get { return m_oDialogs.ToList(); } }
		public IReadOnlyList<string> Toasts { get { lock (m_oToasts) return m_oToasts.ToList(); } }
		public IReadOnlyList<Intent> Intents { get { lock (m_oIntents) return m_oIntents.ToList(); } }
		public IReadOnlyList<string> Notifications { get { lock (m_oNotifications) return m_oNotifications.ToList(); } }
		public IReadOnlyList<string> Events { get { lock (m_oEvents) return m_oEvents.ToList(); } }
		public IReadOnlyList<string> Crashes { get { lock (m_oCrashes) return m_oCrashes.ToList(); } }
		public IReadOnlyList<string> Logcat { get { lock (m_oLog) return m_oLog.ToList(); } }
		public Xamarin.Geolocation.Position LastFix { get; private set; }

		/// <summary>
		/// Starts the app: makes sDataDir the app's personal folder (HOME), presets oSettings in the default
		/// preferences, creates the [Application] class, then the MainLauncher activity.
		/// </summary>
		public static Phone Start(Assembly oAppAssembly, string sDataDir, IDictionary<string, string> oSettings)
		{
			if (string.IsNullOrEmpty(sDataDir))
			{
				sDataDir = Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N").Substring(0, 8));
			}
			Directory.CreateDirectory(sDataDir);
			Phone oPhone = new Phone(oAppAssembly, sDataDir);
			Current = oPhone;
			// What the app writes to the console goes to the log, as on a phone.
			Console.SetOut(new LogWriter());
			oPhone.MakePersonalFolder();
			oPhone.Loop = new UiLoop(oPhone.Crash);
			if (oSettings != null && oSettings.Count > 0)
			{
				ISharedPreferencesEditor oEditor = oPhone.GetPreferences(null).Edit();
				foreach (KeyValuePair<string, string> oSetting in oSettings)
				{
					oEditor.PutString(oSetting.Key, oSetting.Value);
				}
				oEditor.Commit();
			}
			oPhone.Loop.Invoke(oPhone.Boot);
			oPhone.Settle();
			return oPhone;
		}

		/// <summary>Runs one typed command and returns the screen printed after it.</summary>
		public string Do(string sCommand)
		{
			string sError = null;
			try
			{
				Execute((sCommand ?? "").Trim());
			}
			catch (Exception oException)
			{
				sError = "error: " + (oException is TargetInvocationException && oException.InnerException != null ? oException.InnerException.Message : oException.Message);
			}
			Settle();
			string sScreen = Screen();
			return sError == null ? sScreen : sError + System.Environment.NewLine + sScreen;
		}

		/// <summary>The screen as printed: activity, title, visible views, rows, menu, dialog, and what happened since the last print.</summary>
		public string Screen()
		{
			return Loop.Invoke(() => Print());
		}

		/// <summary>Runs code on the UI thread (for tests that look at views directly).</summary>
		public T OnUiThread<T>(Func<T> oFunc)
		{
			return Loop.Invoke(oFunc);
		}

		/// <summary>Finishes every activity and stops the UI thread.</summary>
		public void Stop()
		{
			if (Loop == null)
			{
				return;
			}
			try
			{
				Loop.Invoke(() =>
				{
					foreach (Activity oActivity in m_oStack.ToList().AsEnumerable().Reverse())
					{
						Destroy(oActivity);
					}
					m_oStack.Clear();
					HasEnded = true;
					// This stub calls OnTerminate when the phone stops, while a production Android
					// device never calls Application.onTerminate.
					Application?.OnTerminate();
				});
			}
			catch (Exception oException)
			{
				Crash(oException);
			}
			Loop.Stop();
		}

		/// <summary>The command loop: `--data DIR`, `--setting KEY=VALUE` (repeatable), then commands from oInput.</summary>
		public static int Run(Assembly oAppAssembly, string[] sArgs, TextReader oInput, TextWriter oOutput)
		{
			string sDataDir = null;
			Dictionary<string, string> oSettings = new Dictionary<string, string>();
			for (int i = 0; i < sArgs.Length; i++)
			{
				if (sArgs[i] == "--data" && i + 1 < sArgs.Length)
				{
					sDataDir = sArgs[++i];
				}
				else if (sArgs[i] == "--setting" && i + 1 < sArgs.Length)
				{
					string sSetting = sArgs[++i];
					int iEquals = sSetting.IndexOf('=');
					if (iEquals <= 0)
					{
						oOutput.WriteLine("error: --setting wants KEY=VALUE, not " + sSetting);
						return 2;
					}
					oSettings[sSetting.Substring(0, iEquals)] = sSetting.Substring(iEquals + 1);
				}
				else
				{
					oOutput.WriteLine("usage: [--data DIR] [--setting KEY=VALUE]... < commands");
					return 2;
				}
			}
			Phone oPhone;
			try
			{
				oPhone = Start(oAppAssembly, sDataDir, oSettings);
			}
			catch (Exception oException)
			{
				oOutput.WriteLine("error: the app did not start: " + oException);
				return 1;
			}
			oOutput.WriteLine(oPhone.Screen());
			oOutput.Flush();
			string sLine;
			while ((sLine = oInput.ReadLine()) != null)
			{
				sLine = sLine.Trim();
				if (sLine.Length == 0 || sLine.StartsWith("#"))
				{
					continue;
				}
				if (sLine == "quit")
				{
					break;
				}
				oOutput.WriteLine("> " + sLine);
				oOutput.WriteLine(oPhone.Do(sLine));
				oOutput.Flush();
			}
			oPhone.Stop();
			return 0;
		}

		#endregion

		#region Start

		/// <summary>
		/// Makes the data folder the app's personal folder: HOME points there, and the XDG documents folder
		/// (what .NET answers for SpecialFolder.Personal on Linux) is the data folder itself.
		/// </summary>
		private void MakePersonalFolder()
		{
			string sConfig = Path.Combine(DataDir, ".config");
			Directory.CreateDirectory(sConfig);
			Directory.CreateDirectory(Path.Combine(DataDir, ".local", "share"));
			File.WriteAllText(Path.Combine(sConfig, "user-dirs.dirs"), "XDG_DOCUMENTS_DIR=\"" + DataDir + "\"\n");
			System.Environment.SetEnvironmentVariable("HOME", DataDir);
			System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", sConfig);
			System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(DataDir, ".local", "share"));
		}

		private void ReadManifest()
		{
			string sManifest = AppAssembly.GetManifestResourceNames().FirstOrDefault(o => o.EndsWith("AndroidManifest.xml"));
			if (sManifest != null)
			{
				using (Stream oStream = AppAssembly.GetManifestResourceStream(sManifest))
				{
					System.Xml.Linq.XElement oRoot = System.Xml.Linq.XDocument.Load(oStream).Root;
					PackageName = (string)oRoot.Attribute("package") ?? PackageName;
					VersionName = (string)oRoot.Attribute(ResourceTable.c_xAndroid + "versionName") ?? VersionName;
				}
			}
			Type oApplicationType = ApplicationType();
			string sLabel = oApplicationType?.GetCustomAttribute<ApplicationAttribute>()?.Label;
			AppLabel = sLabel != null ? ResourceTable.Resolve(sLabel) : AppAssembly.GetName().Name;
		}

		private Type ApplicationType()
		{
			return AppAssembly.GetTypes().FirstOrDefault(o => !o.IsAbstract && typeof(Application).IsAssignableFrom(o) && o.GetCustomAttribute<ApplicationAttribute>(false) != null);
		}

		private void Boot()
		{
			Type oApplicationType = ApplicationType() ?? typeof(Application);
			ConstructorInfo oCtor = oApplicationType.GetConstructor(new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) });
			Application = oCtor != null
				? (Application)oCtor.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer })
				: (Application)Activator.CreateInstance(oApplicationType);
			Application.OnCreate();
			Type oLauncher = AppAssembly.GetTypes().FirstOrDefault(o => !o.IsAbstract && typeof(Activity).IsAssignableFrom(o) && o.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true);
			if (oLauncher == null)
			{
				throw new InvalidOperationException("The app has no [Activity(MainLauncher = true)] class.");
			}
			Intent oIntent = new Intent(Intent.ActionMain) { Component = oLauncher };
			Launch(null, oIntent, -1, null);
		}

		/// <summary>The title an activity shows before it sets its own: its [Activity] Label, else the app's.</summary>
		internal string LabelOf(Type oType)
		{
			string sLabel = oType.GetCustomAttribute<ActivityAttribute>(false)?.Label;
			return sLabel != null ? ResourceTable.Resolve(sLabel) : AppLabel;
		}

		#endregion

		#region Activities

		internal bool IsTaskRoot(Activity oActivity)
		{
			return m_oStack.Count > 0 && m_oStack[0] == oActivity;
		}

		private int LifeOf(Activity oActivity)
		{
			int iLife;
			return m_oLife.TryGetValue(oActivity, out iLife) ? iLife : 0;
		}

		/// <summary>StartActivity and StartActivityForResult: app activities are started on the next loop pass; outside intents are recorded.</summary>
		internal void StartActivity(Activity oCaller, Intent oIntent, int iRequestCode, Fragment oFragment = null)
		{
			// An intent without a component is only recorded here, even if an activity of the app
			// could answer it. Android resolves it through intent filters and throws
			// ActivityNotFoundException when nothing matches.
			if (oIntent.Component == null)
			{
				lock (m_oIntents)
				{
					m_oIntents.Add(new Intent(oIntent));
				}
				Unprinted("intent: " + oIntent);
				if (iRequestCode >= 0 && oCaller != null)
				{
					// An outside app (the camera...) covers the caller until it answers.
					m_oPendingOutside = new PendingOutside { Caller = oCaller, Fragment = oFragment, RequestCode = iRequestCode, Intent = oIntent };
					Loop.Post(() =>
					{
						if (LifeOf(oCaller) == LIFE_RESUMED) Pause(oCaller);
						if (LifeOf(oCaller) == LIFE_STARTED) StopActivity(oCaller);
					});
				}
				return;
			}
			if (!typeof(Activity).IsAssignableFrom(oIntent.Component))
			{
				throw new ArgumentException(oIntent.Component.FullName + " is not an activity");
			}
			Intent oCopy = new Intent(oIntent);
			Loop.Post(() => Launch(oCaller, oCopy, iRequestCode, oFragment));
		}

		private void Launch(Activity oCaller, Intent oIntent, int iRequestCode, Fragment oFragment)
		{
			Activity oTop = CurrentActivity;
			if ((oIntent.Flags & ActivityFlags.ClearTop) != 0)
			{
				Activity oExisting = m_oStack.LastOrDefault(o => o.GetType() == oIntent.Component);
				if (oExisting != null)
				{
					foreach (Activity oAbove in m_oStack.Skip(m_oStack.IndexOf(oExisting) + 1).Reverse().ToList())
					{
						Destroy(oAbove);
					}
					if ((oIntent.Flags & ActivityFlags.SingleTop) != 0)
					{
						// On Android, OnNewIntent leaves the activity's Intent as it was until the
						// activity calls SetIntent; this stub replaces the Intent before
						// OnNewIntent runs.
						oExisting.Intent = oIntent;
						oExisting.PerformNewIntent(oIntent);
						BringUp(oExisting);
						return;
					}
					Destroy(oExisting);
					oTop = CurrentActivity;
				}
			}
			if (oTop != null && LifeOf(oTop) == LIFE_RESUMED)
			{
				Pause(oTop);
			}
			Activity oActivity = (Activity)Activator.CreateInstance(oIntent.Component);
			oActivity.Intent = oIntent;
			oActivity.m_iRequestCode = iRequestCode;
			oActivity.m_oCaller = iRequestCode >= 0 ? oCaller : null;
			if (oFragment != null && iRequestCode >= 0)
			{
				m_oRequestingFragments[oActivity] = oFragment;
			}
			m_oStack.Add(oActivity);
			m_oLife[oActivity] = LIFE_CREATED;
			oActivity.PerformCreate(null);
			if (oActivity.IsFinishing)
			{
				return;
			}
			oActivity.PerformStart();
			m_oLife[oActivity] = LIFE_STARTED;
			oActivity.PerformResume();
			m_oLife[oActivity] = LIFE_RESUMED;
			if (oTop != null && oTop != oActivity && m_oStack.Contains(oTop) && LifeOf(oTop) == LIFE_STARTED)
			{
				StopActivity(oTop);
			}
		}

		internal void Finish(Activity oActivity)
		{
			if (oActivity.m_bFinishing)
			{
				return;
			}
			oActivity.m_bFinishing = true;
			Loop.Post(() => CompleteFinish(oActivity));
		}

		private void CompleteFinish(Activity oActivity)
		{
			if (!m_oStack.Contains(oActivity))
			{
				return;
			}
			bool bWasTop = oActivity == CurrentActivity;
			if (LifeOf(oActivity) == LIFE_RESUMED)
			{
				Pause(oActivity);
			}
			m_oStack.Remove(oActivity);
			DeliverResult(oActivity);
			if (bWasTop && CurrentActivity != null && m_oPendingOutside == null)
			{
				BringUp(CurrentActivity);
			}
			Destroy(oActivity);
			if (m_oStack.Count == 0)
			{
				HasEnded = true;
				Unprinted("the app has ended");
			}
		}

		private void DeliverResult(Activity oActivity)
		{
			Activity oCaller = oActivity.m_oCaller;
			if (oCaller == null || oActivity.m_iRequestCode < 0 || !m_oStack.Contains(oCaller))
			{
				return;
			}
			Fragment oFragment;
			// A result for a fragment skips the activity's OnActivityResult in this stub. With the
			// support library, the activity's OnActivityResult receives it first and passes it on
			// to the fragment only through the base call.
			if (m_oRequestingFragments.TryGetValue(oActivity, out oFragment))
			{
				m_oRequestingFragments.Remove(oActivity);
				oFragment.OnActivityResult(oActivity.m_iRequestCode, oActivity.m_eResultCode, oActivity.m_oResultData);
			}
			else
			{
				oCaller.PerformActivityResult(oActivity.m_iRequestCode, oActivity.m_eResultCode, oActivity.m_oResultData);
			}
		}

		private void BringUp(Activity oActivity)
		{
			if (LifeOf(oActivity) == LIFE_CREATED)
			{
				oActivity.PerformRestart();
				oActivity.PerformStart();
				m_oLife[oActivity] = LIFE_STARTED;
			}
			if (LifeOf(oActivity) == LIFE_STARTED)
			{
				oActivity.PerformResume();
				m_oLife[oActivity] = LIFE_RESUMED;
			}
		}

		private void Pause(Activity oActivity)
		{
			oActivity.PerformPause();
			m_oLife[oActivity] = LIFE_STARTED;
		}

		private void StopActivity(Activity oActivity)
		{
			oActivity.PerformStop();
			m_oLife[oActivity] = LIFE_CREATED;
		}

		private void Destroy(Activity oActivity)
		{
			oActivity.m_bFinishing = true;
			if (LifeOf(oActivity) == LIFE_RESUMED) Pause(oActivity);
			if (LifeOf(oActivity) == LIFE_STARTED) StopActivity(oActivity);
			m_oStack.Remove(oActivity);
			if (!oActivity.m_bDestroyed)
			{
				oActivity.PerformDestroy();
			}
			m_oLife.Remove(oActivity);
			foreach (Dialog oDialog in m_oDialogs.Where(o => o.Context == oActivity).ToList())
			{
				m_oDialogs.Remove(oDialog);
			}
		}

		/// <summary>Answers the outside app that covers the caller (camera...) with a result.</summary>
		private void AnswerOutside(Result eResult)
		{
			PendingOutside oPending = m_oPendingOutside;
			m_oPendingOutside = null;
			if (!m_oStack.Contains(oPending.Caller))
			{
				return;
			}
			if (oPending.Fragment != null)
			{
				// The outside app's answer never carries a data Intent in this stub, whereas a
				// real outside app such as the camera can return one.
				oPending.Fragment.OnActivityResult(oPending.RequestCode, eResult, null);
			}
			else
			{
				oPending.Caller.PerformActivityResult(oPending.RequestCode, eResult, null);
			}
			if (CurrentActivity != null)
			{
				BringUp(CurrentActivity);
			}
		}

		#endregion

		#region Services and records

		internal Java.IO.File Dir(string sRelative)
		{
			string sPath = Path.Combine(DataDir, sRelative);
			Directory.CreateDirectory(sPath);
			return new Java.IO.File(sPath);
		}

		internal Java.Lang.Object GetSystemService(string sName)
		{
			switch (sName)
			{
				case Context.ActivityService: return new ActivityManager();
				case Context.InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
				case Context.AudioService: return new Android.Media.AudioManager();
				case Context.VibratorService: return new Vibrator();
				case Context.NotificationService: return new NotificationManager();
				case Context.TelephonyService: return new Android.Telephony.TelephonyManager();
				// Service names not listed here, such as the location, connectivity or window
				// service, give null in this stub, while Android returns a manager for them.
				default: return null;
			}
		}

		internal ISharedPreferences GetPreferences(string sName)
		{
			sName = sName ?? PackageName + "_preferences";
			lock (m_oPreferences)
			{
				SharedPreferences oPreferences;
				if (!m_oPreferences.TryGetValue(sName, out oPreferences))
				{
					oPreferences = new SharedPreferences(Path.Combine(DataDir, "shared_prefs", sName + ".xml"));
					m_oPreferences[sName] = oPreferences;
				}
				return oPreferences;
			}
		}

		internal void ShowDialog(Dialog oDialog)
		{
			Loop.RunOrPost(() =>
			{
				m_oDialogs.Add(oDialog);
				Unprinted("dialog opened: " + oDialog.Title);
			});
		}

		internal void DismissDialog(Dialog oDialog)
		{
			Loop.RunOrPost(() => m_oDialogs.Remove(oDialog));
		}

		internal void AddToast(string sText)
		{
			lock (m_oToasts)
			{
				m_oToasts.Add(sText);
			}
			Unprinted("toast: \"" + sText + "\"");
		}

		internal void AddNotification(int iID, Notification oNotification)
		{
			lock (m_oNotifications)
			{
				m_oNotifications.Add(oNotification.ToString());
			}
			Unprinted("notification " + iID + ": " + oNotification);
		}

		/// <summary>Records a sound, a vibration or another thing a person would notice.</summary>
		internal void Record(string sEvent)
		{
			lock (m_oEvents)
			{
				m_oEvents.Add(sEvent);
			}
			Unprinted("event: " + sEvent);
		}

		/// <summary>The console of the app: each line it writes is a log line.</summary>
		private class LogWriter : TextWriter
		{
			private readonly StringBuilder m_oLine = new StringBuilder();

			public override Encoding Encoding { get { return Encoding.UTF8; } }

			public override void Write(char cValue)
			{
				lock (m_oLine)
				{
					if (cValue == '\n')
					{
						Current?.WriteLog("I/stdout: " + m_oLine.ToString().TrimEnd('\r'));
						m_oLine.Clear();
					}
					else
					{
						m_oLine.Append(cValue);
					}
				}
			}
		}

		internal void WriteLog(string sLine)
		{
			lock (m_oLog)
			{
				m_oLog.Add(sLine);
			}
		}

		private void Crash(Exception oException)
		{
			lock (m_oCrashes)
			{
				m_oCrashes.Add(oException.ToString());
			}
			Unprinted("crash: " + oException.GetType().Name + ": " + oException.Message);
		}

		private void Unprinted(string sLine)
		{
			lock (m_oUnprinted)
			{
				m_oUnprinted.Add(sLine);
			}
		}

		internal void AddGeolocator(Xamarin.Geolocation.Geolocator oGeolocator)
		{
			lock (m_oGeolocators)
			{
				m_oGeolocators.Add(oGeolocator);
			}
		}

		internal Task<ZXing.Result> BeginScan(ZXing.Mobile.MobileBarcodeScanningOptions oOptions)
		{
			m_oPendingScan = new TaskCompletionSource<ZXing.Result>(TaskCreationOptions.RunContinuationsAsynchronously);
			Unprinted("scanner opened (answer with `scan TEXT` or `back`)");
			return m_oPendingScan.Task;
		}

		internal void EndScan(string sText)
		{
			TaskCompletionSource<ZXing.Result> oPending = m_oPendingScan;
			m_oPendingScan = null;
			// Every answered scan reports QR_CODE with no raw bytes or result points, whatever was
			// typed; a real ZXing scan reports the format and points it decoded.
			oPending?.TrySetResult(sText == null ? null : new ZXing.Result(sText, null, null, ZXing.BarcodeFormat.QR_CODE));
		}

		private bool WaitingForPerson()
		{
			return m_oDialogs.Count > 0 || m_oPendingOutside != null || m_oPendingScan != null;
		}

		private void Settle()
		{
			Loop.Settle(SettleMillis, WaitingForPerson);
		}

		#endregion
	}
}
