// Stands in for Android.App: activities, the application, the action bar, alert dialogs, notifications and the manifest attributes.
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Content.PM;
using Android.Device;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		FirstUser = 1,
		Ok = -1,
	}

	public enum LaunchMode
	{
		Multiple = 0,
		SingleTop = 1,
		SingleTask = 2,
		SingleInstance = 3,
	}

	/// <summary>One screen of the app, driven by the device through its lifecycle.</summary>
	public class Activity : ContextWrapper
	{
		private readonly FrameLayout m_oContent;
		private ActionBar m_oActionBar;
		private string m_sTitle;

		internal IMenu m_oMenu;
		internal Result m_eResultCode = Result.Canceled;
		internal Intent m_oResultData;
		internal bool m_bFinishing;
		internal bool m_bDestroyed;
		internal bool m_bResumed;
		internal int m_iRequestCode = -1;
		internal Activity m_oCaller;

		public Activity()
		{
			m_oContent = new FrameLayout(this);
			m_oContent.Id = Android.Resource.Id.Content;
		}

		public Activity(IntPtr oHandle, JniHandleOwnership eTransfer)
			: this()
		{
		}

		#region Properties

		public Intent Intent { get; set; }

		public Application Application
		{
			get { return Phone.Current.Application; }
		}

		public ActionBar ActionBar
		{
			get
			{
				if (m_oActionBar == null)
				{
					m_oActionBar = new ActionBar(this);
				}
				return m_oActionBar;
			}
		}

		public string Title
		{
			get { return m_sTitle ?? Phone.Current.LabelOf(GetType()); }
			set { m_sTitle = value; }
		}

		public View CurrentFocus
		{
			get { return m_oContent.FindFocused(); }
		}

		public bool IsTaskRoot
		{
			get { return Phone.Current.IsTaskRoot(this); }
		}

		public bool IsFinishing
		{
			get { return m_bFinishing; }
		}

		public bool IsDestroyed
		{
			get { return m_bDestroyed; }
		}

		public MenuInflater MenuInflater
		{
			get { return new MenuInflater(this); }
		}

		public LayoutInflater LayoutInflater
		{
			get { return LayoutInflater.From(this); }
		}

		/// <summary>
		/// In this stub each read returns a new Window, unlike Android, where an activity keeps one
		/// Window for its whole life.
		/// </summary>
		public Window Window
		{
			get { return new Window(this); }
		}

		public ComponentName ComponentName
		{
			get { return new ComponentName(PackageName, GetType().FullName); }
		}

		/// <summary>The root of the content: Android.Resource.Id.Content.</summary>
		internal FrameLayout ContentRoot
		{
			get { return m_oContent; }
		}

		#endregion

		#region Methods the app calls

		public void SetTitle(int iResourceID)
		{
			Title = GetString(iResourceID);
		}

		public virtual void SetContentView(int iLayoutResID)
		{
			m_oContent.RemoveAllViews();
			LayoutInflater.From(this).Inflate(iLayoutResID, m_oContent, true);
		}

		public virtual void SetContentView(View oView)
		{
			m_oContent.RemoveAllViews();
			m_oContent.AddView(oView);
		}

		public View FindViewById(int iID)
		{
			return m_oContent.FindViewById(iID);
		}

		public T FindViewById<T>(int iID) where T : View
		{
			return (T)m_oContent.FindViewById(iID);
		}

		public virtual void Finish()
		{
			Phone.Current.Finish(this);
		}

		public void RunOnUiThread(Action oAction)
		{
			Phone.Current.Loop.RunOrPost(oAction);
		}

		public override void StartActivity(Intent oIntent)
		{
			Phone.Current.StartActivity(this, oIntent, -1);
		}

		public virtual void StartActivityForResult(Intent oIntent, int iRequestCode)
		{
			Phone.Current.StartActivity(this, oIntent, iRequestCode);
		}

		public virtual void StartActivityForResult(Type oType, int iRequestCode)
		{
			StartActivityForResult(new Intent(this, oType), iRequestCode);
		}

		public void SetResult(Result eResultCode)
		{
			m_eResultCode = eResultCode;
			m_oResultData = null;
		}

		public void SetResult(Result eResultCode, Intent oData)
		{
			m_eResultCode = eResultCode;
			m_oResultData = oData;
		}

		public virtual void InvalidateOptionsMenu()
		{
			m_oMenu = null;
		}

		/// <summary>
		/// This does nothing in this stub and returns nothing, unlike Android, which moves the
		/// activity's task to the back of the activity stack and returns whether it did.
		/// </summary>
		public void MoveTaskToBack(bool bNonRoot)
		{
		}

		#endregion

		#region Lifecycle (overridden by the app, driven by the device)

		protected virtual void OnCreate(Bundle oSavedInstanceState)
		{
			Phone.Current.Application?.Dispatch(o => o.OnActivityCreated(this, oSavedInstanceState));
		}

		protected virtual void OnStart()
		{
			Phone.Current.Application?.Dispatch(o => o.OnActivityStarted(this));
		}

		protected virtual void OnRestart()
		{
		}

		protected virtual void OnResume()
		{
			Phone.Current.Application?.Dispatch(o => o.OnActivityResumed(this));
		}

		protected virtual void OnPostResume()
		{
		}

		protected virtual void OnPause()
		{
			Phone.Current.Application?.Dispatch(o => o.OnActivityPaused(this));
		}

		protected virtual void OnSaveInstanceState(Bundle oOutState)
		{
			Phone.Current.Application?.Dispatch(o => o.OnActivitySaveInstanceState(this, oOutState));
		}

		protected virtual void OnStop()
		{
			Phone.Current.Application?.Dispatch(o => o.OnActivityStopped(this));
		}

		protected virtual void OnDestroy()
		{
			Phone.Current.Application?.Dispatch(o => o.OnActivityDestroyed(this));
		}

		protected virtual void OnNewIntent(Intent oIntent)
		{
		}

		protected virtual void OnActivityResult(int iRequestCode, [GeneratedEnum] Result eResultCode, Intent oData)
		{
		}

		public virtual void OnBackPressed()
		{
			Finish();
		}

		public virtual bool OnCreateOptionsMenu(IMenu oMenu)
		{
			return true;
		}

		public virtual bool OnPrepareOptionsMenu(IMenu oMenu)
		{
			return true;
		}

		public virtual bool OnOptionsItemSelected(IMenuItem oItem)
		{
			return false;
		}

		#endregion

		#region What the device calls

		internal virtual void PerformCreate(Bundle oBundle) { OnCreate(oBundle); }
		internal virtual void PerformStart() { OnStart(); }
		internal void PerformRestart() { OnRestart(); }
		internal virtual void PerformResume() { OnResume(); m_bResumed = true; OnPostResume(); }
		internal virtual void PerformPause() { m_bResumed = false; OnPause(); }
		internal virtual void PerformStop() { OnStop(); }
		internal virtual void PerformDestroy() { m_bDestroyed = true; OnDestroy(); }
		internal void PerformNewIntent(Intent oIntent) { OnNewIntent(oIntent); }
		internal void PerformActivityResult(int iRequestCode, Result eResultCode, Intent oData) { OnActivityResult(iRequestCode, eResultCode, oData); }

		/// <summary>Builds the options menu the way the action bar would.</summary>
		internal virtual IMenu BuildMenu()
		{
			if (m_oMenu == null)
			{
				Menu oMenu = new Menu(this);
				if (OnCreateOptionsMenu(oMenu))
				{
					OnPrepareOptionsMenu(oMenu);
				}
				m_oMenu = oMenu;
			}
			return m_oMenu;
		}

		internal virtual bool PerformMenuItem(IMenuItem oItem)
		{
			return OnOptionsItemSelected(oItem);
		}

		#endregion
	}

	/// <summary>The app's one process-wide object; the device creates it first.</summary>
	public class Application : ContextWrapper
	{
		private readonly List<IActivityLifecycleCallbacks> m_oCallbacks = new List<IActivityLifecycleCallbacks>();

		public Application()
		{
		}

		public Application(IntPtr oHandle, JniHandleOwnership eTransfer)
		{
		}

		public static new Context Context
		{
			get { return Phone.Current.Application; }
		}

		public override Context ApplicationContext
		{
			get { return this; }
		}

		public virtual void OnCreate()
		{
		}

		public virtual void OnTerminate()
		{
		}

		public virtual void OnLowMemory()
		{
		}

		public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks oCallback)
		{
			m_oCallbacks.Add(oCallback);
		}

		public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks oCallback)
		{
			m_oCallbacks.Remove(oCallback);
		}

		internal void Dispatch(Action<IActivityLifecycleCallbacks> oAction)
		{
			foreach (IActivityLifecycleCallbacks oCallback in m_oCallbacks.ToList())
			{
				oAction(oCallback);
			}
		}

		public interface IActivityLifecycleCallbacks
		{
			void OnActivityCreated(Activity oActivity, Bundle oSavedInstanceState);
			void OnActivityDestroyed(Activity oActivity);
			void OnActivityPaused(Activity oActivity);
			void OnActivityResumed(Activity oActivity);
			void OnActivitySaveInstanceState(Activity oActivity, Bundle oOutState);
			void OnActivityStarted(Activity oActivity);
			void OnActivityStopped(Activity oActivity);
		}
	}

	public class ActionBar : Java.Lang.Object
	{
		private readonly Activity m_oActivity;

		internal ActionBar(Activity oActivity)
		{
			m_oActivity = oActivity;
		}

		public string Title
		{
			get { return m_oActivity.Title; }
			set { m_oActivity.Title = value; }
		}

		public string Subtitle { get; set; }

		public bool IsShowing { get; private set; } = true;

		public void SetTitle(int iResourceID)
		{
			Title = m_oActivity.GetString(iResourceID);
		}

		/// <summary>
		/// This setter, the next two and SetIcon are ignored in this stub, unlike Android, where
		/// they change the home/up affordance and the icon the action bar shows.
		/// </summary>
		public void SetDisplayHomeAsUpEnabled(bool bShowHomeAsUp)
		{
		}

		public void SetHomeButtonEnabled(bool bEnabled)
		{
		}

		public void SetDisplayShowHomeEnabled(bool bShowHome)
		{
		}

		public void SetIcon(int iResourceID)
		{
		}

		public void Show()
		{
			IsShowing = true;
		}

		public void Hide()
		{
			IsShowing = false;
		}
	}

	/// <summary>A dialog; the device records it while it is open and answers it on the `dialog` command.</summary>
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog(Context oContext)
		{
			Context = oContext;
		}

		public Context Context { get; private set; }

		public bool IsShowing { get; private set; }

		public string Title { get; protected set; }

		public virtual void SetTitle(string sTitle)
		{
			Title = sTitle;
		}

		public virtual void Show()
		{
			if (!IsShowing)
			{
				IsShowing = true;
				Phone.Current.ShowDialog(this);
			}
		}

		public virtual void Dismiss()
		{
			if (IsShowing)
			{
				IsShowing = false;
				Phone.Current.DismissDialog(this);
				DismissEvent?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// In this stub Cancel only dismisses; Android's Cancel also notifies a registered cancel
		/// listener before dismissing.
		/// </summary>
		public virtual void Cancel()
		{
			Dismiss();
		}

		public event EventHandler DismissEvent;

		internal virtual bool Cancelable
		{
			get { return true; }
		}

		internal virtual View ContentView
		{
			get { return null; }
		}

		public virtual View FindViewById(int iID)
		{
			return ContentView?.FindViewById(iID);
		}
	}

	public class AlertDialog : Dialog
	{
		internal string m_sMessage;
		internal bool m_bCancelable = true;
		internal View m_oView;
		internal TextView m_oMessageView;
		internal readonly List<Tuple<int, string, EventHandler<DialogClickEventArgs>>> m_oButtons = new List<Tuple<int, string, EventHandler<DialogClickEventArgs>>>();
		internal string[] m_sItems;
		internal EventHandler<DialogClickEventArgs> m_oItemsHandler;

		public const int ButtonPositive = -1;
		public const int ButtonNegative = -2;
		public const int ButtonNeutral = -3;

		protected AlertDialog(Context oContext)
			: base(oContext)
		{
		}

		public string Message
		{
			get { return m_sMessage; }
		}

		public void SetMessage(string sMessage)
		{
			m_sMessage = sMessage;
			if (m_oMessageView != null)
			{
				m_oMessageView.Text = sMessage;
			}
		}

		public IReadOnlyList<string> ButtonTexts
		{
			get { return m_oButtons.Select(o => o.Item2).ToList(); }
		}

		internal override bool Cancelable
		{
			get { return m_bCancelable; }
		}

		internal override View ContentView
		{
			get
			{
				if (m_oMessageView == null)
				{
					LinearLayout oRoot = new LinearLayout(Context);
					m_oMessageView = new TextView(Context) { Id = Android.Resource.Id.Message, Text = m_sMessage };
					oRoot.AddView(m_oMessageView);
					if (m_oView != null)
					{
						oRoot.AddView(m_oView);
					}
					m_oRoot = oRoot;
				}
				return m_oRoot;
			}
		}

		private View m_oRoot;

		/// <summary>Presses a button: by role (positive, negative, neutral) or by its text.</summary>
		internal bool Press(string sButton)
		{
			string sLower = sButton.Trim().ToLowerInvariant();
			int iWhich = sLower == "positive" || sLower == "ok" && !m_oButtons.Any(o => string.Equals(o.Item2, sButton, StringComparison.OrdinalIgnoreCase)) ? ButtonPositive
				: sLower == "negative" ? ButtonNegative : sLower == "neutral" ? ButtonNeutral : 0;
			Tuple<int, string, EventHandler<DialogClickEventArgs>> oButton = m_oButtons.FirstOrDefault(o => o.Item1 == iWhich)
				?? m_oButtons.FirstOrDefault(o => string.Equals(o.Item2, sButton.Trim(), StringComparison.OrdinalIgnoreCase));
			if (oButton == null)
			{
				int iItem;
				if (m_sItems != null && int.TryParse(sLower, out iItem) && iItem >= 0 && iItem < m_sItems.Length)
				{
					m_oItemsHandler?.Invoke(this, new DialogClickEventArgs(iItem));
					Dismiss();
					return true;
				}
				return false;
			}
			oButton.Item3?.Invoke(this, new DialogClickEventArgs(oButton.Item1));
			Dismiss();
			return true;
		}

		public class Builder : Java.Lang.Object
		{
			private readonly AlertDialog m_oDialog;

			public Builder(Context oContext)
			{
				m_oDialog = new AlertDialog(oContext);
			}

			public Context Context
			{
				get { return m_oDialog.Context; }
			}

			public Builder SetTitle(string sTitle) { m_oDialog.SetTitle(sTitle); return this; }
			public Builder SetTitle(int iResourceID) { m_oDialog.SetTitle(m_oDialog.Context.GetString(iResourceID)); return this; }
			public Builder SetMessage(string sMessage) { m_oDialog.m_sMessage = sMessage; return this; }
			public Builder SetMessage(int iResourceID) { m_oDialog.m_sMessage = m_oDialog.Context.GetString(iResourceID); return this; }
			public Builder SetMessage(Java.Lang.ICharSequence oMessage) { m_oDialog.m_sMessage = oMessage?.ToString(); return this; }
			public Builder SetCancelable(bool bCancelable) { m_oDialog.m_bCancelable = bCancelable; return this; }
			public Builder SetIcon(int iResourceID) { return this; }
			public Builder SetView(View oView) { m_oDialog.m_oView = oView; return this; }

			public Builder SetPositiveButton(string sText, EventHandler<DialogClickEventArgs> oHandler) { return Button(ButtonPositive, sText, oHandler); }
			public Builder SetPositiveButton(int iResourceID, EventHandler<DialogClickEventArgs> oHandler) { return Button(ButtonPositive, m_oDialog.Context.GetString(iResourceID), oHandler); }
			public Builder SetNegativeButton(string sText, EventHandler<DialogClickEventArgs> oHandler) { return Button(ButtonNegative, sText, oHandler); }
			public Builder SetNegativeButton(int iResourceID, EventHandler<DialogClickEventArgs> oHandler) { return Button(ButtonNegative, m_oDialog.Context.GetString(iResourceID), oHandler); }
			public Builder SetNeutralButton(string sText, EventHandler<DialogClickEventArgs> oHandler) { return Button(ButtonNeutral, sText, oHandler); }

			public Builder SetItems(string[] sItems, EventHandler<DialogClickEventArgs> oHandler)
			{
				m_oDialog.m_sItems = sItems;
				m_oDialog.m_oItemsHandler = oHandler;
				return this;
			}

			private Builder Button(int iWhich, string sText, EventHandler<DialogClickEventArgs> oHandler)
			{
				m_oDialog.m_oButtons.RemoveAll(o => o.Item1 == iWhich);
				m_oDialog.m_oButtons.Add(Tuple.Create(iWhich, sText, oHandler));
				return this;
			}

			/// <summary>
			/// In this stub Create returns the same dialog on every call, unlike Android, where
			/// each call builds a new AlertDialog from the builder's settings.
			/// </summary>
			public AlertDialog Create()
			{
				return m_oDialog;
			}

			public AlertDialog Show()
			{
				m_oDialog.Show();
				return m_oDialog;
			}
		}
	}

	public class ActivityManager : Java.Lang.Object
	{
		internal ActivityManager()
		{
		}

		/// <summary>
		/// iMaxNum is ignored in this stub, unlike Android, which returns at most that many tasks;
		/// here the list holds one task, or none when no activity is current.
		/// </summary>
		public IList<RunningTaskInfo> GetRunningTasks(int iMaxNum)
		{
			Activity oTop = Phone.Current.CurrentActivity;
			List<RunningTaskInfo> oTasks = new List<RunningTaskInfo>();
			if (oTop != null)
			{
				Activity oBase = Phone.Current.Activities.First();
				oTasks.Add(new RunningTaskInfo
				{
					Id = 1,
					NumActivities = Phone.Current.Activities.Count,
					TopActivity = new ComponentName(Phone.Current.PackageName, oTop.GetType().FullName),
					BaseActivity = new ComponentName(Phone.Current.PackageName, oBase.GetType().FullName),
				});
			}
			return oTasks;
		}

		public void MoveTaskToFront(int iTaskID, MoveTaskFlags eFlags)
		{
			Phone.Current.Record("task " + iTaskID + " moved to front");
		}

		public class RunningTaskInfo : Java.Lang.Object
		{
			public int Id { get; set; }
			public int NumActivities { get; set; }
			public ComponentName TopActivity { get; set; }
			public ComponentName BaseActivity { get; set; }
		}
	}

	[Flags]
	public enum MoveTaskFlags
	{
		WithHome = 1,
		NoUserAction = 2,
	}

	/// <summary>An intent to be started later, as a notification carries it.</summary>
	public class PendingIntent : Java.Lang.Object
	{
		internal Intent Intent { get; private set; }

		/// <summary>
		/// The context, request code and flags are ignored in this stub, unlike Android, which uses
		/// the request code and flags to match or update an existing pending intent.
		/// </summary>
		public static PendingIntent GetActivity(Context oContext, int iRequestCode, Intent oIntent, PendingIntentFlags eFlags)
		{
			return new PendingIntent { Intent = oIntent };
		}
	}

	[Flags]
	public enum PendingIntentFlags
	{
		UpdateCurrent = 0x08000000,
		OneShot = 0x40000000,
	}

	public class Notification : Java.Lang.Object
	{
		public string Title { get; internal set; }
		public string Text { get; internal set; }

		public override string ToString()
		{
			return Title + ": " + Text;
		}

		public class Builder : Java.Lang.Object
		{
			private readonly Notification m_oNotification = new Notification();

			public Builder(Context oContext)
			{
			}

			public Builder SetContentTitle(string sTitle) { m_oNotification.Title = sTitle; return this; }
			public Builder SetContentText(string sText) { m_oNotification.Text = sText; return this; }
			/// <summary>
			/// In this stub the icon, auto-cancel and content intent are ignored. On Android they
			/// set the notification's small icon, whether a tap removes it, and what a tap starts.
			/// </summary>
			public Builder SetSmallIcon(int iResourceID) { return this; }
			public Builder SetAutoCancel(bool bAutoCancel) { return this; }
			public Builder SetContentIntent(PendingIntent oIntent) { return this; }

			public Notification Build()
			{
				return m_oNotification;
			}
		}
	}

	/// <summary>Shows notifications in the status bar: the device records them.</summary>
	public class NotificationManager : Java.Lang.Object
	{
		internal NotificationManager()
		{
		}

		public void Notify(int iID, Notification oNotification)
		{
			Phone.Current.AddNotification(iID, oNotification);
		}

		public void Cancel(int iID)
		{
			Phone.Current.Record("notification " + iID + " cancelled");
		}

		/// <summary>
		/// This does nothing in this stub, unlike Android, which removes every notification the app
		/// has shown.
		/// </summary>
		public void CancelAll()
		{
		}
	}

	#region Manifest attributes

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ApplicationAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public string Name { get; set; }
		public bool Debuggable { get; set; }
		public bool AllowBackup { get; set; }
		public bool LargeHeap { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public string Name { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public bool Exported { get; set; }
		public bool AlwaysRetainTaskState { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public Type ParentActivity { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	#endregion
}
