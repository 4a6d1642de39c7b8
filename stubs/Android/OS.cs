// Stands in for Android.OS: bundles, the main looper and handlers, build facts, the vibrator and external storage.
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Device;

namespace Android.OS
{
	public interface IParcelable
	{
	}

	public interface IBinder
	{
	}

	/// <summary>Named values handed between screens.</summary>
	public class Bundle : Java.Lang.Object, IParcelable
	{
		private readonly Dictionary<string, object> m_oValues = new Dictionary<string, object>();

		public Bundle()
		{
		}

		public int Count
		{
			get { return m_oValues.Count; }
		}

		public ICollection<string> KeySet()
		{
			return m_oValues.Keys.ToList();
		}

		public bool ContainsKey(string sKey)
		{
			return m_oValues.ContainsKey(sKey);
		}

		public object Get(string sKey)
		{
			object oValue;
			return m_oValues.TryGetValue(sKey, out oValue) ? oValue : null;
		}

		public void Put(string sKey, object oValue)
		{
			m_oValues[sKey] = oValue;
		}

		public void PutAll(Bundle oOther)
		{
			if (oOther != null)
			{
				foreach (KeyValuePair<string, object> oPair in oOther.m_oValues)
				{
					m_oValues[oPair.Key] = oPair.Value;
				}
			}
		}

		public void Remove(string sKey)
		{
			m_oValues.Remove(sKey);
		}

		public void PutString(string sKey, string sValue) { Put(sKey, sValue); }
		public void PutInt(string sKey, int iValue) { Put(sKey, iValue); }
		public void PutLong(string sKey, long lValue) { Put(sKey, lValue); }
		public void PutBoolean(string sKey, bool bValue) { Put(sKey, bValue); }
		public void PutParcelable(string sKey, IParcelable oValue) { Put(sKey, oValue); }

		public string GetString(string sKey) { return Get(sKey) as string; }
		public string GetString(string sKey, string sDefault) { return Get(sKey) as string ?? sDefault; }
		public int GetInt(string sKey, int iDefault = 0) { return Get(sKey) is int i ? i : iDefault; }
		/// <summary>
		/// An int stored under the key is also returned here, unlike Android's Bundle.getLong,
		/// which gives the default for a value that is not a long.
		/// </summary>
		public long GetLong(string sKey, long lDefault = 0) { object o = Get(sKey); return o is long l ? l : o is int i ? i : lDefault; }
		public bool GetBoolean(string sKey, bool bDefault = false) { return Get(sKey) is bool b ? b : bDefault; }
		public Java.Lang.Object GetParcelable(string sKey) { return Get(sKey) as Java.Lang.Object; }

		public override string ToString()
		{
			return "Bundle[{" + string.Join(", ", m_oValues.Select(o => o.Key + "=" + (o.Value is string[] a ? "[" + string.Join(", ", a) + "]" : o.Value))) + "}]";
		}
	}

	public static class Build
	{
		public static readonly string Manufacturer = "Ranger";
		public static readonly string Model = "StandIn Phone";
		public static readonly string Brand = "standin";
		public static readonly string Device = "standin";
		public static readonly string Product = "standin";
		public static readonly string Serial = "STANDIN0001";

		public static class VERSION
		{
			public static readonly string Release = "5.1";
			public static readonly int SdkInt = 22;
		}
	}

	/// <summary>The message loop of a thread; the device has one, its UI thread.</summary>
	public class Looper : Java.Lang.Object
	{
		internal readonly UiLoop Loop;

		internal Looper(UiLoop oLoop)
		{
			Loop = oLoop;
		}

		public static Looper MainLooper
		{
			get { return Phone.Current.Loop.Looper; }
		}

		public static Looper MyLooper()
		{
			return Phone.Current.Loop.IsUiThread ? MainLooper : null;
		}
	}

	/// <summary>Posts work to a looper's thread.</summary>
	public class Handler : Java.Lang.Object
	{
		private readonly Looper m_oLooper;

		public Handler()
			: this(Looper.MainLooper)
		{
		}

		public Handler(Looper oLooper)
		{
			m_oLooper = oLooper ?? Looper.MainLooper;
		}

		public Looper Looper
		{
			get { return m_oLooper; }
		}

		public bool Post(Action oAction)
		{
			m_oLooper.Loop.Post(oAction);
			return true;
		}

		public bool Post(Java.Lang.IRunnable oRunnable)
		{
			return Post(oRunnable.Run);
		}

		public bool PostDelayed(Action oAction, long lDelayMillis)
		{
			m_oLooper.Loop.PostDelayed(oAction, lDelayMillis);
			return true;
		}

		/// <summary>
		/// Does nothing in this stub, so work already posted or delayed still runs, unlike Android,
		/// which drops the pending callbacks.
		/// </summary>
		public void RemoveCallbacksAndMessages(Java.Lang.Object oToken)
		{
		}
	}

	/// <summary>Buzzes: the device records each call.</summary>
	public class Vibrator : Java.Lang.Object
	{
		public bool HasVibrator()
		{
			return true;
		}

		public void Vibrate(long lMilliseconds)
		{
			Phone.Current.Record("vibrate " + lMilliseconds + " ms");
		}

		public void Vibrate(long[] lPattern, int iRepeat)
		{
			Phone.Current.Record("vibrate pattern " + string.Join(",", lPattern));
		}

		public void Cancel()
		{
		}
	}

	public static class Environment
	{
		public const string DirectoryPictures = "Pictures";
		public const string DirectoryDownloads = "Download";
		public const string MediaMounted = "mounted";

		public static Java.IO.File ExternalStorageDirectory
		{
			get { return Phone.Current.Dir("sdcard"); }
		}

		/// <summary>
		/// Always reports mounted in this stub, unlike Android, which reports the storage's real
		/// state.
		/// </summary>
		public static string ExternalStorageState
		{
			get { return MediaMounted; }
		}

		public static Java.IO.File GetExternalStoragePublicDirectory(string sType)
		{
			return Phone.Current.Dir(System.IO.Path.Combine("sdcard", sType ?? ""));
		}
	}
}
