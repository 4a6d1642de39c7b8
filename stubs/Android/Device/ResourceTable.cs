// Stands in for the Android resource system: maps the app's Resource ids to names and reads its embedded Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Android.Device
{
	/// <summary>
	/// The app's resources: ids and names from the class named by [assembly: ResourceDesigner], files from the
	/// embedded resources named "Resources/&lt;folder&gt;/&lt;file&gt;" (layout, menu, values, xml).
	/// </summary>
	public sealed class ResourceTable
	{
		internal static readonly XNamespace c_xAndroid = "http://schemas.android.com/apk/res/android";

		private readonly Assembly m_oAssembly;
		private readonly Dictionary<int, Tuple<string, string>> m_oNames = new Dictionary<int, Tuple<string, string>>();
		private readonly Dictionary<string, int> m_oIds = new Dictionary<string, int>();
		private readonly Dictionary<string, string> m_oFiles = new Dictionary<string, string>(StringComparer.Ordinal);
		private readonly Dictionary<string, string> m_oStrings = new Dictionary<string, string>();
		private readonly Dictionary<string, bool> m_oBools = new Dictionary<string, bool>();
		private readonly Dictionary<string, string[]> m_oArrays = new Dictionary<string, string[]>();

		internal ResourceTable(Assembly oAssembly)
		{
			m_oAssembly = oAssembly;
			Android.Runtime.ResourceDesignerAttribute oDesigner = oAssembly.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
			if (oDesigner == null)
			{
				throw new InvalidOperationException("The app assembly " + oAssembly.GetName().Name + " has no [assembly: Android.Runtime.ResourceDesigner(...)] attribute.");
			}
			Type oResource = oAssembly.GetType(oDesigner.FullName, true);
			AddIds(oResource, "");
			AddIds(typeof(Android.Resource), "android:");
			foreach (string sName in oAssembly.GetManifestResourceNames())
			{
				string sPath = sName.Replace('\\', '/');
				if (sPath.StartsWith("Resources/"))
				{
					string[] sParts = sPath.Split('/');
					if (sParts.Length == 3)
					{
						m_oFiles[sParts[1] + "/" + Path.GetFileNameWithoutExtension(sParts[2])] = sName;
					}
				}
			}
			foreach (string sKey in m_oFiles.Keys.Where(o => o.StartsWith("values/")).OrderBy(o => o))
			{
				ReadValues(Load(sKey));
			}
		}

		private void AddIds(Type oResource, string sPrefix)
		{
			foreach (Type oKind in oResource.GetNestedTypes())
			{
				string sKind = KindName(oKind.Name);
				foreach (FieldInfo oField in oKind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(o => o.FieldType == typeof(int)))
				{
					int iID = (int)oField.GetValue(null);
					string sName = sPrefix == "" ? oField.Name : sKind == "id" ? oField.Name.ToLowerInvariant() : ToAndroidName(oField.Name);
					m_oIds[sKind + "/" + sPrefix + sName] = iID;
					if (!m_oNames.ContainsKey(iID))
					{
						m_oNames[iID] = Tuple.Create(sKind, sPrefix + sName);
					}
				}
			}
		}

		private static string KindName(string sClassName)
		{
			switch (sClassName)
			{
				case "Boolean": return "bool";
				case "Dimension": return "dimen";
				case "Attribute": return "attr";
				default: return sClassName.ToLowerInvariant();
			}
		}

		/// <summary>Framework names are written SimpleListItem1 in C# and simple_list_item_1 in xml.</summary>
		private static string ToAndroidName(string sName)
		{
			return Regex.Replace(sName, "(?<=[a-z])(?=[A-Z0-9])", "_").ToLowerInvariant();
		}

		public Assembly Assembly
		{
			get { return m_oAssembly; }
		}

		/// <summary>The resource's name (e.g. "login_button"), or its number when the id is unknown.</summary>
		public string NameOf(int iID)
		{
			Tuple<string, string> oName;
			return m_oNames.TryGetValue(iID, out oName) ? oName.Item2 : "0x" + iID.ToString("x8");
		}

		public string KindOf(int iID)
		{
			Tuple<string, string> oName;
			return m_oNames.TryGetValue(iID, out oName) ? oName.Item1 : null;
		}

		public bool TryGetId(string sKind, string sName, out int iID)
		{
			return m_oIds.TryGetValue(sKind + "/" + sName, out iID);
		}

		/// <summary>The id of a named resource; an unknown name throws.</summary>
		public int IdOf(string sKind, string sName)
		{
			int iID;
			if (!TryGetId(sKind, sName, out iID))
			{
				throw new KeyNotFoundException("No resource " + sKind + "/" + sName + " in the app's Resource class.");
			}
			return iID;
		}

		/// <summary>Reads a resource reference such as "@+id/name", "@id/name" or "@android:id/text1".</summary>
		public int IdOfReference(string sReference)
		{
			Match oMatch = Regex.Match(sReference ?? "", "^@\\+?(android:)?([a-z]+)/(.+)$");
			if (!oMatch.Success)
			{
				throw new FormatException("Not a resource reference: " + sReference);
			}
			return IdOf(oMatch.Groups[2].Value, oMatch.Groups[1].Value + oMatch.Groups[3].Value);
		}

		internal XDocument Load(string sKey)
		{
			string sName;
			if (!m_oFiles.TryGetValue(sKey, out sName))
			{
				throw new FileNotFoundException("The app has no resource file Resources/" + sKey + ".xml (or .axml) embedded.");
			}
			using (Stream oStream = m_oAssembly.GetManifestResourceStream(sName))
			{
				return XDocument.Load(oStream);
			}
		}

		/// <summary>The xml of a layout, menu or xml resource by its id; an unknown id or missing file throws.</summary>
		internal XDocument LoadById(int iID, string sKind)
		{
			Tuple<string, string> oName;
			if (!m_oNames.TryGetValue(iID, out oName) || oName.Item1 != sKind)
			{
				throw new KeyNotFoundException("No " + sKind + " resource with id 0x" + iID.ToString("x8") + ".");
			}
			return Load(sKind + "/" + oName.Item2);
		}

		internal bool HasFile(string sKind, string sName)
		{
			return m_oFiles.ContainsKey(sKind + "/" + sName);
		}

		private void ReadValues(XDocument oDocument)
		{
			foreach (XElement oElement in oDocument.Root.Elements())
			{
				string sName = (string)oElement.Attribute("name");
				if (sName == null)
				{
					continue;
				}
				switch (oElement.Name.LocalName)
				{
					case "string":
						m_oStrings[sName] = Unescape(oElement.Value);
						break;
					case "bool":
						m_oBools[sName] = oElement.Value.Trim() == "true";
						break;
					case "string-array":
					case "array":
						m_oArrays[sName] = oElement.Elements("item").Select(o => Resolve(o.Value.Trim())).ToArray();
						break;
				}
			}
		}

		private static string Unescape(string sValue)
		{
			sValue = sValue.Trim();
			if (sValue.Length >= 2 && sValue[0] == '"' && sValue[sValue.Length - 1] == '"')
			{
				sValue = sValue.Substring(1, sValue.Length - 2);
			}
			return sValue.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\t", "\t");
		}

		public string GetString(int iID)
		{
			string sValue;
			// A missing resource throws KeyNotFoundException here, where Android throws
			// Resources.NotFoundException.
			if (KindOf(iID) != "string" || !m_oStrings.TryGetValue(NameOf(iID), out sValue))
			{
				throw new KeyNotFoundException("String resource ID #0x" + iID.ToString("x") + " (" + NameOf(iID) + ") is not in Resources/values.");
			}
			return sValue;
		}

		public bool GetBoolean(int iID)
		{
			bool bValue;
			if (KindOf(iID) != "bool" || !m_oBools.TryGetValue(NameOf(iID), out bValue))
			{
				throw new KeyNotFoundException("Bool resource ID #0x" + iID.ToString("x") + " (" + NameOf(iID) + ") is not in Resources/values.");
			}
			return bValue;
		}

		public string[] GetStringArray(int iID)
		{
			string[] sValues;
			if (!m_oArrays.TryGetValue(NameOf(iID), out sValues))
			{
				throw new KeyNotFoundException("Array resource ID #0x" + iID.ToString("x") + " is not in Resources/values.");
			}
			return sValues;
		}

		/// <summary>An attribute value as text: "@string/name" is looked up, anything else is the literal.</summary>
		public string Resolve(string sValue)
		{
			if (sValue == null)
			{
				return null;
			}
			if (sValue.StartsWith("@string/"))
			{
				string sText;
				if (!m_oStrings.TryGetValue(sValue.Substring(8), out sText))
				{
					throw new KeyNotFoundException("No string " + sValue + " in Resources/values.");
				}
				return sText;
			}
			if (sValue.StartsWith("@android:string/"))
			{
				string sName = sValue.Substring(16);
				// Framework strings other than these four come back as their bare name, unlike
				// Android, which returns the framework's text for the current locale.
				return sName == "ok" ? "OK" : sName == "cancel" ? "Cancel" : sName == "yes" ? "Yes" : sName == "no" ? "No" : sName;
			}
			return Unescape(sValue);
		}

		internal string[] ResolveArray(string sValue)
		{
			if (sValue == null)
			{
				return null;
			}
			string[] sValues;
			if (!sValue.StartsWith("@array/") || !m_oArrays.TryGetValue(sValue.Substring(7), out sValues))
			{
				throw new KeyNotFoundException("No array " + sValue + " in Resources/values.");
			}
			return sValues;
		}

		/// <summary>Formats a Java format string (%s, %d, %1$s...) with .NET values.</summary>
		public static string Format(string sFormat, object[] oArgs)
		{
			int iNext = 0;
			return Regex.Replace(sFormat, "%(?:(\\d+)\\$)?[-#+ 0,(]*\\d*(?:\\.(\\d+))?([sdfx%])", oMatch =>
			{
				if (oMatch.Groups[3].Value == "%")
				{
					return "%";
				}
				int iIndex = oMatch.Groups[1].Success ? int.Parse(oMatch.Groups[1].Value) - 1 : iNext++;
				object oValue = iIndex < oArgs.Length ? oArgs[iIndex] : null;
				if (oMatch.Groups[3].Value == "f" && oValue is IFormattable oNumber)
				{
					return oNumber.ToString("F" + (oMatch.Groups[2].Success ? oMatch.Groups[2].Value : "6"), System.Globalization.CultureInfo.InvariantCulture);
				}
				// Width and flags are dropped here, %x prints decimal, and a missing argument
				// prints as empty text, whereas Java pads, prints hex and throws
				// MissingFormatArgumentException.
				return Convert.ToString(oValue, System.Globalization.CultureInfo.InvariantCulture);
			});
		}
	}
}
