// Stands in for Android's shared preferences: one xml file per preferences name in the device's data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Android.Content;

namespace Android.Device
{
	/// <summary>Preferences kept in &lt;data&gt;/shared_prefs/&lt;name&gt;.xml, written on Commit and Apply.</summary>
	public sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		private readonly object m_oLock = new object();
		private readonly string m_sFile;
		private readonly Dictionary<string, object> m_oValues = new Dictionary<string, object>();
		/// <summary>
		/// Listeners are held by strong references here, while Android keeps them only weakly, so a
		/// listener that is never unregistered stays alive.
		/// </summary>
		private readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> m_oListeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

		internal SharedPreferences(string sFile)
		{
			m_sFile = sFile;
			if (File.Exists(sFile))
			{
				foreach (XElement oElement in XDocument.Load(sFile).Root.Elements())
				{
					string sKey = (string)oElement.Attribute("name");
					string sValue = (string)oElement.Attribute("value");
					switch (oElement.Name.LocalName)
					{
						case "string": m_oValues[sKey] = oElement.Value; break;
						case "boolean": m_oValues[sKey] = sValue == "true"; break;
						case "int": m_oValues[sKey] = int.Parse(sValue, CultureInfo.InvariantCulture); break;
						case "long": m_oValues[sKey] = long.Parse(sValue, CultureInfo.InvariantCulture); break;
						case "float": m_oValues[sKey] = float.Parse(sValue, CultureInfo.InvariantCulture); break;
					}
				}
			}
		}

		public IDictionary<string, object> All
		{
			get { lock (m_oLock) { return new Dictionary<string, object>(m_oValues); } }
		}

		public bool Contains(string sKey)
		{
			lock (m_oLock) { return m_oValues.ContainsKey(sKey); }
		}

		private object Get(string sKey)
		{
			object oValue;
			lock (m_oLock) { return sKey != null && m_oValues.TryGetValue(sKey, out oValue) ? oValue : null; }
		}

		public string GetString(string sKey, string sDefault)
		{
			object oValue = Get(sKey);
			return oValue == null ? sDefault : Convert.ToString(oValue, CultureInfo.InvariantCulture);
		}

		// Values preset as text (start settings) are read as the type asked for.
		public int GetInt(string sKey, int iDefault)
		{
			object oValue = Get(sKey);
			int iValue;
			// Android throws ClassCastException when the stored value has another type; these
			// getters instead parse text, GetLong also takes a stored int, and GetString converts
			// any value.
			return oValue is int i ? i : oValue is string s && int.TryParse(s, out iValue) ? iValue : iDefault;
		}

		public long GetLong(string sKey, long lDefault)
		{
			object oValue = Get(sKey);
			long lValue;
			return oValue is long l ? l : oValue is int i ? i : oValue is string s && long.TryParse(s, out lValue) ? lValue : lDefault;
		}

		public float GetFloat(string sKey, float fDefault)
		{
			object oValue = Get(sKey);
			float fValue;
			return oValue is float f ? f : oValue is string s && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue) ? fValue : fDefault;
		}

		public bool GetBoolean(string sKey, bool bDefault)
		{
			object oValue = Get(sKey);
			bool bValue;
			return oValue is bool b ? b : oValue is string s && bool.TryParse(s, out bValue) ? bValue : bDefault;
		}

		public ISharedPreferencesEditor Edit()
		{
			return new Editor(this);
		}

		public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener oListener)
		{
			lock (m_oLock) { if (!m_oListeners.Contains(oListener)) m_oListeners.Add(oListener); }
		}

		public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener oListener)
		{
			lock (m_oLock) { m_oListeners.Remove(oListener); }
		}

		private void Apply(Dictionary<string, object> oChanges, bool bClear)
		{
			List<string> oChanged = new List<string>();
			List<ISharedPreferencesOnSharedPreferenceChangeListener> oListeners;
			lock (m_oLock)
			{
				if (bClear)
				{
					m_oValues.Clear();
				}
				foreach (KeyValuePair<string, object> oChange in oChanges)
				{
					object oOld;
					bool bHad = m_oValues.TryGetValue(oChange.Key, out oOld);
					if (oChange.Value == null)
					{
						m_oValues.Remove(oChange.Key);
					}
					else
					{
						m_oValues[oChange.Key] = oChange.Value;
					}
					// Removing a key that is absent still counts as a change here and reaches the
					// listeners; Android skips such a removal.
					if (!bHad || !Equals(oOld, oChange.Value))
					{
						oChanged.Add(oChange.Key);
					}
				}
				Save();
				oListeners = m_oListeners.ToList();
			}
			if (oChanged.Count > 0 && oListeners.Count > 0)
			{
				Phone.Current.Loop.RunOrPost(() =>
				{
					foreach (string sKey in oChanged)
					{
						foreach (ISharedPreferencesOnSharedPreferenceChangeListener oListener in oListeners)
						{
							oListener.OnSharedPreferenceChanged(this, sKey);
						}
					}
				});
			}
		}

		private void Save()
		{
			XElement oMap = new XElement("map");
			foreach (KeyValuePair<string, object> oPair in m_oValues.OrderBy(o => o.Key))
			{
				switch (oPair.Value)
				{
					case string s: oMap.Add(new XElement("string", new XAttribute("name", oPair.Key), s)); break;
					case bool b: oMap.Add(new XElement("boolean", new XAttribute("name", oPair.Key), new XAttribute("value", b ? "true" : "false"))); break;
					case int i: oMap.Add(new XElement("int", new XAttribute("name", oPair.Key), new XAttribute("value", i))); break;
					case long l: oMap.Add(new XElement("long", new XAttribute("name", oPair.Key), new XAttribute("value", l))); break;
					case float f: oMap.Add(new XElement("float", new XAttribute("name", oPair.Key), new XAttribute("value", f.ToString(CultureInfo.InvariantCulture)))); break;
				}
			}
			Directory.CreateDirectory(Path.GetDirectoryName(m_sFile));
			new XDocument(oMap).Save(m_sFile);
		}

		private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			private readonly SharedPreferences m_oOwner;
			private readonly Dictionary<string, object> m_oChanges = new Dictionary<string, object>();
			private bool m_bClear;

			internal Editor(SharedPreferences oOwner)
			{
				m_oOwner = oOwner;
			}

			public ISharedPreferencesEditor PutString(string sKey, string sValue) { m_oChanges[sKey] = sValue; return this; }
			public ISharedPreferencesEditor PutInt(string sKey, int iValue) { m_oChanges[sKey] = iValue; return this; }
			public ISharedPreferencesEditor PutLong(string sKey, long lValue) { m_oChanges[sKey] = lValue; return this; }
			public ISharedPreferencesEditor PutFloat(string sKey, float fValue) { m_oChanges[sKey] = fValue; return this; }
			public ISharedPreferencesEditor PutBoolean(string sKey, bool bValue) { m_oChanges[sKey] = bValue; return this; }
			public ISharedPreferencesEditor Remove(string sKey) { m_oChanges[sKey] = null; return this; }
			public ISharedPreferencesEditor Clear() { m_bClear = true; return this; }

			public bool Commit()
			{
				m_oOwner.Apply(m_oChanges, m_bClear);
				// Always true: a failed write throws out of Save instead, where Android's commit
				// returns false.
				return true;
			}

			public void Apply()
			{
				// Writes the file at once, unlike Android's apply, which updates memory and writes
				// to disk in the background.
				Commit();
			}
		}
	}
}
