// Stands in for Android.Content, Android.Content.PM and Android.Content.Res: contexts, intents, preferences, packages and resources.
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Device;
using Android.OS;

namespace Android.Content
{
	/// <summary>Access to the device's services, resources and activities.</summary>
	public abstract class Context : Java.Lang.Object
	{
		public const string ActivityService = "activity";
		public const string AudioService = "audio";
		public const string InputMethodService = "input_method";
		public const string LocationService = "location";
		public const string NotificationService = "notification";
		public const string VibratorService = "vibrator";
		public const string ConnectivityService = "connectivity";
		public const string TelephonyService = "phone";

		protected Context()
		{
		}

		public virtual Context ApplicationContext
		{
			get { return Android.App.Application.Context; }
		}

		public virtual string PackageName
		{
			get { return Phone.Current.PackageName; }
		}

		public virtual PM.PackageManager PackageManager
		{
			get { return new PM.PackageManager(Phone.Current); }
		}

		public virtual Res.Resources Resources
		{
			get { return new Res.Resources(Phone.Current.ResourceTable); }
		}

		public virtual Java.IO.File FilesDir
		{
			get { return Phone.Current.Dir("files"); }
		}

		public virtual Java.IO.File CacheDir
		{
			get { return Phone.Current.Dir("cache"); }
		}

		public virtual Java.IO.File GetExternalFilesDir(string sType)
		{
			string sPath = System.IO.Path.Combine("sdcard", "Android", "data", PackageName, "files");
			return Phone.Current.Dir(sType == null ? sPath : System.IO.Path.Combine(sPath, sType));
		}

		public virtual Java.Lang.Object GetSystemService(string sName)
		{
			return Phone.Current.GetSystemService(sName);
		}

		public virtual string GetString(int iResourceID)
		{
			return Resources.GetString(iResourceID);
		}

		public virtual string GetString(int iResourceID, params object[] oArgs)
		{
			return Resources.GetString(iResourceID, oArgs);
		}

		public virtual void StartActivity(Intent oIntent)
		{
			Phone.Current.StartActivity(null, oIntent, -1);
		}

		public virtual void StartActivity(Type oActivityType)
		{
			StartActivity(new Intent(this, oActivityType));
		}

		/// <summary>
		/// The mode argument is ignored in this stub. Every name maps to the phone's preference
		/// store, whatever mode is passed.
		/// </summary>
		public virtual ISharedPreferences GetSharedPreferences(string sName, FileCreationMode eMode)
		{
			return Phone.Current.GetPreferences(sName);
		}
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper()
		{
		}

		/// <summary>
		/// The handle and its ownership are ignored in this stub. No Java object stands behind the
		/// wrapper.
		/// </summary>
		public ContextWrapper(IntPtr oHandle, Android.Runtime.JniHandleOwnership eTransfer)
		{
		}
	}

	[Flags]
	public enum FileCreationMode
	{
		Private = 0,
		Append = 32768,
	}

	[Flags]
	public enum ActivityFlags
	{
		NoHistory = 0x40000000,
		SingleTop = 0x20000000,
		NewTask = 0x10000000,
		ClearTop = 0x04000000,
		ClearTask = 0x00008000,
		ReorderToFront = 0x00020000,
	}

	/// <summary>What to start and with which extras.</summary>
	public class Intent : Java.Lang.Object, IParcelable
	{
		public const string ActionCall = "android.intent.action.CALL";
		public const string ActionDial = "android.intent.action.DIAL";
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionSendto = "android.intent.action.SENDTO";
		public const string ActionView = "android.intent.action.VIEW";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";

		public Intent()
		{
			Extras = new Bundle();
		}

		/// <summary>
		/// The context is ignored here. Component holds the .NET type itself, not a ComponentName
		/// of package and class as in Android.
		/// </summary>
		public Intent(Context oContext, Type oType)
			: this()
		{
			Component = oType;
		}

		public Intent(string sAction)
			: this()
		{
			Action = sAction;
		}

		public Intent(string sAction, Android.Net.Uri oData)
			: this(sAction)
		{
			Data = oData;
		}

		public Intent(Intent oOther)
			: this()
		{
			Component = oOther.Component;
			Action = oOther.Action;
			Data = oOther.Data;
			Type = oOther.Type;
			Package = oOther.Package;
			Flags = oOther.Flags;
			Extras.PutAll(oOther.Extras);
		}

		/// <summary>The activity class this intent starts, or null for an outside intent.</summary>
		public Type Component { get; set; }
		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; set; }
		public string Package { get; set; }
		public ActivityFlags Flags { get; set; }
		public Bundle Extras { get; private set; }

		public Intent SetFlags(ActivityFlags eFlags)
		{
			Flags = eFlags;
			return this;
		}

		public Intent AddFlags(ActivityFlags eFlags)
		{
			Flags |= eFlags;
			return this;
		}

		public Intent SetType(string sType)
		{
			Type = sType;
			return this;
		}

		public Intent SetPackage(string sPackage)
		{
			Package = sPackage;
			return this;
		}

		public Intent SetAction(string sAction)
		{
			Action = sAction;
			return this;
		}

		public Intent SetData(Android.Net.Uri oData)
		{
			Data = oData;
			return this;
		}

		/// <summary>
		/// As with the constructor, the context is dropped and only the type is kept as the
		/// component.
		/// </summary>
		public Intent SetClass(Context oContext, Type oType)
		{
			Component = oType;
			return this;
		}

		public Intent PutExtra(string sName, bool bValue) { return Put(sName, bValue); }
		public Intent PutExtra(string sName, int iValue) { return Put(sName, iValue); }
		public Intent PutExtra(string sName, long lValue) { return Put(sName, lValue); }
		public Intent PutExtra(string sName, double dValue) { return Put(sName, dValue); }
		public Intent PutExtra(string sName, string sValue) { return Put(sName, sValue); }
		public Intent PutExtra(string sName, string[] sValues) { return Put(sName, sValues); }
		public Intent PutExtra(string sName, IParcelable oValue) { return Put(sName, oValue); }
		public Intent PutExtra(string sName, Bundle oValue) { return Put(sName, oValue); }

		public Intent PutExtras(Bundle oExtras)
		{
			Extras.PutAll(oExtras);
			return this;
		}

		private Intent Put(string sName, object oValue)
		{
			Extras.Put(sName, oValue);
			return this;
		}

		public bool HasExtra(string sName)
		{
			return Extras.ContainsKey(sName);
		}

		public bool GetBooleanExtra(string sName, bool bDefault) { return Extras.GetBoolean(sName, bDefault); }
		public int GetIntExtra(string sName, int iDefault) { return Extras.GetInt(sName, iDefault); }
		public long GetLongExtra(string sName, long lDefault) { return Extras.GetLong(sName, lDefault); }
		public double GetDoubleExtra(string sName, double dDefault) { return Extras.Get(sName) is double d ? d : dDefault; }
		public string GetStringExtra(string sName) { return Extras.GetString(sName); }
		public string[] GetStringArrayExtra(string sName) { return Extras.Get(sName) as string[]; }
		public Java.Lang.Object GetParcelableExtra(string sName) { return Extras.Get(sName) as Java.Lang.Object; }

		public override string ToString()
		{
			List<string> oParts = new List<string>();
			if (Action != null) oParts.Add("act=" + Action);
			if (Data != null) oParts.Add("dat=" + Data);
			if (Type != null) oParts.Add("typ=" + Type);
			if (Package != null) oParts.Add("pkg=" + Package);
			if (Component != null) oParts.Add("cmp=" + Component.FullName);
			if (Flags != 0) oParts.Add("flg=" + Flags);
			if (Extras.Count > 0) oParts.Add("extras=" + Extras);
			return "Intent { " + string.Join(" ", oParts) + " }";
		}
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int iWhich)
		{
			Which = iWhich;
		}

		public int Which { get; private set; }
	}

	public interface IDialogInterface
	{
		void Dismiss();
		void Cancel();
	}

	public interface ISharedPreferences
	{
		IDictionary<string, object> All { get; }
		bool Contains(string sKey);
		string GetString(string sKey, string sDefault);
		int GetInt(string sKey, int iDefault);
		long GetLong(string sKey, long lDefault);
		float GetFloat(string sKey, float fDefault);
		bool GetBoolean(string sKey, bool bDefault);
		ISharedPreferencesEditor Edit();
		void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener oListener);
		void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener oListener);
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string sKey, string sValue);
		ISharedPreferencesEditor PutInt(string sKey, int iValue);
		ISharedPreferencesEditor PutLong(string sKey, long lValue);
		ISharedPreferencesEditor PutFloat(string sKey, float fValue);
		ISharedPreferencesEditor PutBoolean(string sKey, bool bValue);
		ISharedPreferencesEditor Remove(string sKey);
		ISharedPreferencesEditor Clear();
		bool Commit();
		void Apply();
	}

	public interface ISharedPreferencesOnSharedPreferenceChangeListener
	{
		void OnSharedPreferenceChanged(ISharedPreferences oPreferences, string sKey);
	}

	public class ComponentName : Java.Lang.Object
	{
		public ComponentName(string sPackageName, string sClassName)
		{
			PackageName = sPackageName;
			ClassName = sClassName;
		}

		public string PackageName { get; private set; }
		public string ClassName { get; private set; }

		public override string ToString()
		{
			return "ComponentInfo{" + PackageName + "/" + ClassName + "}";
		}
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum PackageInfoFlags
	{
		Activities = 1,
		MetaData = 128,
	}

	[Flags]
	public enum ConfigChanges
	{
		Keyboard = 0x10,
		KeyboardHidden = 0x20,
		Orientation = 0x80,
		ScreenLayout = 0x100,
		ScreenSize = 0x400,
	}

	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		Sensor = 4,
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public string Label { get; set; }
		public string DataDir { get; set; }
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public string VersionName { get; set; }
		public int VersionCode { get; set; }
		public ApplicationInfo ApplicationInfo { get; set; }
	}

	/// <summary>Tells about the one app installed on the device.</summary>
	public class PackageManager : Java.Lang.Object
	{
		private readonly Phone m_oPhone;

		internal PackageManager(Phone oPhone)
		{
			m_oPhone = oPhone;
		}

		public PackageInfo GetPackageInfo(string sPackageName, PackageInfoFlags eFlags)
		{
			// Only the phone's own package is known to this stub. Any other name throws
			// NameNotFoundException, even one that Android would find installed.
			if (sPackageName != m_oPhone.PackageName)
			{
				throw new NameNotFoundException(sPackageName);
			}
			return new PackageInfo
			{
				PackageName = sPackageName,
				VersionName = m_oPhone.VersionName,
				VersionCode = 1,
				ApplicationInfo = new ApplicationInfo { PackageName = sPackageName, Label = m_oPhone.AppLabel, DataDir = m_oPhone.DataDir },
			};
		}

		public string GetApplicationLabel(ApplicationInfo oInfo)
		{
			return oInfo?.Label;
		}

		public class NameNotFoundException : Exception
		{
			public NameNotFoundException(string sName)
				: base(sName)
			{
			}
		}
	}
}

namespace Android.Content.Res
{
	/// <summary>The app's strings, booleans and layouts, read from its embedded Resources folder.</summary>
	public class Resources : Java.Lang.Object
	{
		private readonly ResourceTable m_oTable;

		internal Resources(ResourceTable oTable)
		{
			m_oTable = oTable;
		}

		public string GetString(int iResourceID)
		{
			return m_oTable.GetString(iResourceID);
		}

		public string GetString(int iResourceID, params object[] oArgs)
		{
			return ResourceTable.Format(m_oTable.GetString(iResourceID), oArgs);
		}

		public bool GetBoolean(int iResourceID)
		{
			return m_oTable.GetBoolean(iResourceID);
		}

		public string[] GetStringArray(int iResourceID)
		{
			return m_oTable.GetStringArray(iResourceID);
		}

		public string GetResourceEntryName(int iResourceID)
		{
			return m_oTable.NameOf(iResourceID);
		}

		public Configuration Configuration
		{
			// Each read gives a new Configuration that is always portrait. Android reports the
			// device's current orientation instead.
			get { return new Configuration(); }
		}
	}

	public class Configuration : Java.Lang.Object
	{
		public Android.Content.Res.Orientation Orientation { get; set; } = Android.Content.Res.Orientation.Portrait;
	}

	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
		Landscape = 2,
	}
}
