// Stands in for Android.Preferences: the settings screen built from an xml resource, and the default shared preferences.
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Device;
using Android.OS;
using Android.Widget;

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		public static ISharedPreferences GetDefaultSharedPreferences(Context oContext)
		{
			// The context is ignored and one shared store is returned; Android instead picks the
			// default preferences file from the context's package name.
			return Phone.Current.GetPreferences(null);
		}

		/// <summary>Writes each preference's android:defaultValue that has no value yet.</summary>
		public static void SetDefaultValues(Context oContext, int iResourceID, bool bReadAgain)
		{
			// bReadAgain is ignored, so missing defaults are written on every call; Android, when
			// it is false, skips the work once defaults have been set before.
			PreferenceScreen oScreen = Phone.Current.Inflater.InflatePreferences(oContext, iResourceID);
			ISharedPreferencesEditor oEditor = GetDefaultSharedPreferences(oContext).Edit();
			ISharedPreferences oPreferences = GetDefaultSharedPreferences(oContext);
			foreach (Preference oPreference in oScreen.AllPreferences().Where(o => o.Key != null && o.DefaultValue != null))
			{
				if (!oPreferences.Contains(oPreference.Key))
				{
					if (oPreference is CheckBoxPreference)
					{
						oEditor.PutBoolean(oPreference.Key, oPreference.DefaultValue == "true");
					}
					else
					{
						oEditor.PutString(oPreference.Key, oPreference.DefaultValue);
					}
				}
			}
			oEditor.Commit();
		}
	}

	/// <summary>One setting: reads and writes its value in the default shared preferences.</summary>
	public class Preference : Java.Lang.Object
	{
		private string m_sSummary;

		public Preference(Context oContext)
		{
			Context = oContext;
		}

		public Context Context { get; private set; }
		public string Key { get; set; }
		public string Title { get; set; }
		public bool Enabled { get; set; } = true;
		internal string DefaultValue { get; set; }

		public string Summary
		{
			get { return m_sSummary; }
			set { m_sSummary = value; }
		}

		public ISharedPreferences SharedPreferences
		{
			get { return PreferenceManager.GetDefaultSharedPreferences(Context); }
		}

		protected string PersistedString(string sDefault)
		{
			object oValue;
			return SharedPreferences.All.TryGetValue(Key, out oValue) && oValue != null ? oValue.ToString() : sDefault;
		}

		protected void PersistString(string sValue)
		{
			SharedPreferences.Edit().PutString(Key, sValue).Commit();
		}

		/// <summary>What typing into this setting does.</summary>
		internal virtual void Enter(string sValue)
		{
			PersistString(sValue);
		}

		internal virtual string Describe()
		{
			return null;
		}
	}

	public class PreferenceGroup : Preference
	{
		private readonly List<Preference> m_oChildren = new List<Preference>();

		public PreferenceGroup(Context oContext) : base(oContext) { }

		public int PreferenceCount
		{
			get { return m_oChildren.Count; }
		}

		public Preference GetPreference(int iIndex)
		{
			return m_oChildren[iIndex];
		}

		public bool AddPreference(Preference oPreference)
		{
			m_oChildren.Add(oPreference);
			return true;
		}

		public Preference FindPreference(string sKey)
		{
			return AllPreferences().FirstOrDefault(o => o.Key == sKey);
		}

		internal IEnumerable<Preference> AllPreferences()
		{
			foreach (Preference oChild in m_oChildren)
			{
				yield return oChild;
				if (oChild is PreferenceGroup oGroup)
				{
					foreach (Preference oGrandChild in oGroup.AllPreferences())
					{
						yield return oGrandChild;
					}
				}
			}
		}
	}

	public class PreferenceScreen : PreferenceGroup
	{
		public PreferenceScreen(Context oContext) : base(oContext) { }
	}

	public class PreferenceCategory : PreferenceGroup
	{
		public PreferenceCategory(Context oContext) : base(oContext) { }
	}

	public class EditTextPreference : Preference
	{
		public EditTextPreference(Context oContext)
			: base(oContext)
		{
			EditText = new EditText(oContext);
		}

		public EditText EditText { get; private set; }

		public string Text
		{
			get { return PersistedString(DefaultValue); }
			set { PersistString(value); }
		}

		internal override string Describe()
		{
			bool bPassword = ((int)EditText.InputType & (int)Android.Text.InputTypes.TextVariationPassword) == (int)Android.Text.InputTypes.TextVariationPassword;
			return "\"" + (bPassword ? new string('*', (Text ?? "").Length) : Text) + "\"";
		}
	}

	public class ListPreference : Preference
	{
		public ListPreference(Context oContext) : base(oContext) { }

		public string[] Entries { get; set; }
		public string[] EntryValues { get; set; }

		public string Value
		{
			get { return PersistedString(DefaultValue); }
			set { PersistString(value); }
		}

		public string Entry
		{
			get
			{
				int iIndex = EntryValues == null ? -1 : Array.IndexOf(EntryValues, Value);
				return iIndex >= 0 && Entries != null && iIndex < Entries.Length ? Entries[iIndex] : null;
			}
		}

		internal override void Enter(string sValue)
		{
			// A person picks an entry: by its value, its text or its position.
			int iIndex;
			if (Entries != null && Array.IndexOf(Entries, sValue) >= 0)
			{
				sValue = EntryValues[Array.IndexOf(Entries, sValue)];
			}
			else if (EntryValues != null && Array.IndexOf(EntryValues, sValue) < 0 && int.TryParse(sValue, out iIndex) && iIndex >= 0 && iIndex < EntryValues.Length)
			{
				sValue = EntryValues[iIndex];
			}
			PersistString(sValue);
		}

		internal override string Describe()
		{
			return "\"" + Value + "\"" + (Entry != null && Entry != Value ? " (" + Entry + ")" : "");
		}
	}

	public class CheckBoxPreference : Preference
	{
		public CheckBoxPreference(Context oContext) : base(oContext) { }

		public bool Checked
		{
			get { return SharedPreferences.GetBoolean(Key, DefaultValue == "true"); }
			set { SharedPreferences.Edit().PutBoolean(Key, value).Commit(); }
		}

		internal override void Enter(string sValue)
		{
			Checked = sValue == "true" || sValue == "1" || sValue == "on";
		}

		internal override string Describe()
		{
			return Checked ? "[x]" : "[ ]";
		}
	}

	/// <summary>The settings screen: shows the preferences of its xml resources.</summary>
	public class PreferenceActivity : Android.App.Activity
	{
		private PreferenceScreen m_oScreen;

		public PreferenceScreen PreferenceScreen
		{
			get { return m_oScreen; }
			set { m_oScreen = value; }
		}

		public void AddPreferencesFromResource(int iPreferencesResID)
		{
			PreferenceScreen oScreen = Phone.Current.Inflater.InflatePreferences(this, iPreferencesResID);
			if (m_oScreen == null)
			{
				m_oScreen = oScreen;
			}
			else
			{
				for (int i = 0; i < oScreen.PreferenceCount; i++)
				{
					m_oScreen.AddPreference(oScreen.GetPreference(i));
				}
			}
		}

		public Preference FindPreference(string sKey)
		{
			return m_oScreen?.FindPreference(sKey);
		}
	}
}
