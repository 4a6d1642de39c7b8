// Stands in for Android's layout, menu and preference inflation: builds views, fragments, menu items and preferences from the app's xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

using Android.Content;
using Android.Preferences;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Device
{
	/// <summary>Creates the views of a layout by element name and applies the attributes the device keeps.</summary>
	public sealed class Inflater
	{
		private static readonly XNamespace c_xAndroid = ResourceTable.c_xAndroid;
		private readonly ResourceTable m_oTable;
		private readonly Stack<Fragment> m_oFragments = new Stack<Fragment>();
		private readonly Dictionary<string, Type> m_oTypes = new Dictionary<string, Type>();

		internal Inflater(ResourceTable oTable)
		{
			m_oTable = oTable;
		}

		#region Layouts

		public View Inflate(Context oContext, int iLayoutID, ViewGroup oRoot, bool bAttachToRoot)
		{
			View oBuilt = BuiltInLayout(oContext, iLayoutID);
			if (oBuilt == null)
			{
				XElement oElement = m_oTable.LoadById(iLayoutID, "layout").Root;
				if (oElement.Name.LocalName == "merge")
				{
					if (oRoot == null || !bAttachToRoot)
					{
						// This is thrown as an InvalidOperationException here. Android throws an
						// InflateException with this message.
						throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
					}
					AddChildren(oContext, oElement, oRoot);
					return oRoot;
				}
				oBuilt = Create(oContext, oElement, oRoot);
			}
			if (oRoot != null && bAttachToRoot)
			{
				oRoot.AddView(oBuilt);
				return oRoot;
			}
			return oBuilt;
		}

		/// <summary>The framework's own row layouts: a single text view with id text1.</summary>
		private static View BuiltInLayout(Context oContext, int iLayoutID)
		{
			switch (iLayoutID)
			{
				case Android.Resource.Layout.SimpleListItem1:
				case Android.Resource.Layout.SimpleSpinnerItem:
				case Android.Resource.Layout.SimpleSpinnerDropDownItem:
					return new TextView(oContext) { Id = Android.Resource.Id.Text1 };
				// simple_list_item_2 is built as a plain LinearLayout of two text views. Android's
				// layout uses a TwoLineListItem.
				case Android.Resource.Layout.SimpleListItem2:
					LinearLayout oTwoLine = new LinearLayout(oContext);
					oTwoLine.AddView(new TextView(oContext) { Id = Android.Resource.Id.Text1 });
					oTwoLine.AddView(new TextView(oContext) { Id = Android.Resource.Id.Text2 });
					return oTwoLine;
				default:
					return null;
			}
		}

		/// <summary>While a fragment builds its view, &lt;fragment&gt; elements go to its child manager.</summary>
		internal IDisposable Within(Fragment oFragment)
		{
			m_oFragments.Push(oFragment);
			return new Popper(() => m_oFragments.Pop());
		}

		private sealed class Popper : IDisposable
		{
			private Action m_oAction;

			internal Popper(Action oAction)
			{
				m_oAction = oAction;
			}

			public void Dispose()
			{
				m_oAction?.Invoke();
				m_oAction = null;
			}
		}

		private void AddChildren(Context oContext, XElement oElement, ViewGroup oParent)
		{
			foreach (XElement oChild in oElement.Elements())
			{
				switch (oChild.Name.LocalName)
				{
					case "include":
						Inflate(oContext, m_oTable.IdOfReference((string)oChild.Attribute("layout")), oParent, true);
						break;
					case "requestFocus":
						oParent.RequestFocus();
						break;
					default:
						oParent.AddView(Create(oContext, oChild, oParent));
						break;
				}
			}
		}

		private View Create(Context oContext, XElement oElement, ViewGroup oParent)
		{
			string sName = oElement.Name.LocalName;
			if (sName == "fragment")
			{
				return CreateFragment(oContext, oElement, oParent);
			}
			if (sName == "view")
			{
				sName = (string)oElement.Attribute("class");
			}
			Type oType = FindType(sName, typeof(View));
			AttributeSet oAttributes = new AttributeSet(oElement);
			View oView;
			ConstructorInfo oCtor = oType.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
			if (oCtor != null)
			{
				oView = (View)oCtor.Invoke(new object[] { oContext, oAttributes });
			}
			else
			{
				oView = (View)Activator.CreateInstance(oType, oContext);
			}
			Apply(oView, oElement);
			if (oView is ViewGroup oGroup)
			{
				AddChildren(oContext, oElement, oGroup);
			}
			if (oView is CompoundButton oButton && (string)oElement.Attribute(c_xAndroid + "checked") == "true")
			{
				oButton.Checked = true;
			}
			return oView;
		}

		private void Apply(View oView, XElement oElement)
		{
			// Only id, visibility, enabled, tag, text, hint, input type, password, src,
			// numColumns, prompt and checked are read. Sizes, margins, padding, styles and all
			// other attributes are ignored, whereas Android applies them.
			string sID = (string)oElement.Attribute(c_xAndroid + "id");
			if (sID != null)
			{
				oView.Id = m_oTable.IdOfReference(sID);
			}
			switch ((string)oElement.Attribute(c_xAndroid + "visibility"))
			{
				case "gone": oView.Visibility = ViewStates.Gone; break;
				case "invisible": oView.Visibility = ViewStates.Invisible; break;
			}
			if ((string)oElement.Attribute(c_xAndroid + "enabled") == "false")
			{
				oView.Enabled = false;
			}
			string sTag = (string)oElement.Attribute(c_xAndroid + "tag");
			if (sTag != null)
			{
				oView.Tag = new Java.Lang.CharSequence(sTag);
			}
			if (oView is TextView oText)
			{
				string sText = (string)oElement.Attribute(c_xAndroid + "text");
				if (sText != null)
				{
					oText.Text = m_oTable.Resolve(sText);
				}
				string sHint = (string)oElement.Attribute(c_xAndroid + "hint");
				if (sHint != null)
				{
					oText.Hint = m_oTable.Resolve(sHint);
				}
				oText.InputType = InputTypeOf((string)oElement.Attribute(c_xAndroid + "inputType"), (string)oElement.Attribute(c_xAndroid + "password"));
			}
			if (oView is ImageView oImage)
			{
				string sSource = (string)oElement.Attribute(c_xAndroid + "src");
				if (sSource != null)
				{
					oImage.ImageSource = sSource;
				}
			}
			if (oView is GridView oGrid)
			{
				int iColumns;
				if (int.TryParse((string)oElement.Attribute(c_xAndroid + "numColumns"), out iColumns))
				{
					oGrid.NumColumns = iColumns;
				}
			}
			if (oView is Spinner oSpinner)
			{
				string sPrompt = (string)oElement.Attribute(c_xAndroid + "prompt");
				oSpinner.Prompt = sPrompt == null ? null : m_oTable.Resolve(sPrompt);
			}
		}

		internal static Android.Text.InputTypes InputTypeOf(string sInputType, string sPassword)
		{
			Android.Text.InputTypes eType = Android.Text.InputTypes.ClassText;
			foreach (string sPart in (sInputType ?? "").Split('|'))
			{
				switch (sPart.Trim())
				{
					case "textPassword": eType |= Android.Text.InputTypes.TextVariationPassword; break;
					case "textWebPassword": eType |= Android.Text.InputTypes.TextVariationWebPassword; break;
					case "textVisiblePassword": eType |= Android.Text.InputTypes.TextVariationVisiblePassword; break;
					case "textEmailAddress": eType |= Android.Text.InputTypes.TextVariationEmailAddress; break;
					case "number": eType = Android.Text.InputTypes.ClassNumber; break;
					case "numberPassword": eType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberVariationPassword; break;
					case "phone": eType = Android.Text.InputTypes.ClassPhone; break;
				}
			}
			if (sPassword == "true")
			{
				eType |= Android.Text.InputTypes.TextVariationPassword;
			}
			return eType;
		}

		private View CreateFragment(Context oContext, XElement oElement, ViewGroup oParent)
		{
			string sClass = (string)oElement.Attribute(c_xAndroid + "name") ?? (string)oElement.Attribute("class");
			Type oType = FindType(sClass, typeof(Fragment));
			string sID = (string)oElement.Attribute(c_xAndroid + "id");
			int iID = sID == null ? 0 : m_oTable.IdOfReference(sID);
			FragmentManager oManager;
			if (m_oFragments.Count > 0)
			{
				oManager = m_oFragments.Peek().ChildFragmentManager;
			}
			else if (oContext is FragmentActivity oActivity)
			{
				oManager = oActivity.SupportFragmentManager;
			}
			else
			{
				throw new InvalidOperationException("A <fragment> (" + sClass + ") needs a FragmentActivity; the layout is inflated in " + oContext.GetType().FullName + ".");
			}
			Fragment oFragment = (Fragment)Activator.CreateInstance(oType);
			return oManager.AddFromLayout(oFragment, iID, (string)oElement.Attribute(c_xAndroid + "tag"), oParent);
		}

		/// <summary>
		/// A view or fragment class by the name a layout gives it: a plain widget name, a full .NET name, the
		/// Java-style lower-case package form of it, or any name whose last part names one class.
		/// </summary>
		private Type FindType(string sName, Type oBase)
		{
			Type oType;
			string sKey = oBase.Name + ":" + sName;
			if (m_oTypes.TryGetValue(sKey, out oType))
			{
				return oType;
			}
			List<Type> oCandidates = Candidates(oBase);
			if (!sName.Contains('.'))
			{
				oType = oCandidates.FirstOrDefault(o => o.Name == sName && (o.Namespace == "Android.Widget" || o.Namespace == "Android.Views" || o.Namespace == "Android.Webkit"));
			}
			oType = oType
				?? oCandidates.FirstOrDefault(o => o.FullName == sName)
				?? oCandidates.FirstOrDefault(o => string.Equals(o.FullName, sName, StringComparison.OrdinalIgnoreCase));
			if (oType == null)
			{
				string sSimple = sName.Substring(sName.LastIndexOf('.') + 1);
				List<Type> oByName = oCandidates.Where(o => o.Name == sSimple).ToList();
				if (oByName.Count == 1)
				{
					oType = oByName[0];
				}
			}
			if (oType == null || oType.IsAbstract)
			{
				throw new TypeLoadException("Binary XML: error inflating class " + sName + ": no such " + oBase.Name.ToLowerInvariant() + " class in the app or the device.");
			}
			m_oTypes[sKey] = oType;
			return oType;
		}

		private List<Type> Candidates(Type oBase)
		{
			IEnumerable<Type> oTypes = m_oTable.Assembly.GetTypes().Concat(typeof(View).Assembly.GetTypes());
			return oTypes.Where(o => o.IsPublic || o.IsNestedPublic).Where(o => oBase.IsAssignableFrom(o)).ToList();
		}

		private sealed class AttributeSet : IAttributeSet
		{
			private readonly List<XAttribute> m_oAttributes;

			internal AttributeSet(XElement oElement)
			{
				m_oAttributes = oElement.Attributes().Where(o => !o.IsNamespaceDeclaration).ToList();
			}

			public int AttributeCount { get { return m_oAttributes.Count; } }
			public string GetAttributeName(int iIndex) { return m_oAttributes[iIndex].Name.LocalName; }
			public string GetAttributeValue(int iIndex) { return m_oAttributes[iIndex].Value; }

			public string GetAttributeValue(string sNamespace, string sName)
			{
				XAttribute oAttribute = m_oAttributes.FirstOrDefault(o => o.Name.LocalName == sName && (sNamespace == null || o.Name.NamespaceName == sNamespace));
				return oAttribute?.Value;
			}
		}

		#endregion

		#region Menus and preferences

		public void InflateMenu(int iMenuID, IMenu oMenu)
		{
			XElement oRoot = m_oTable.LoadById(iMenuID, "menu").Root;
			// Descendants flattens every item, including those nested under another item's menu,
			// into this one menu with group and order 0. Android builds submenus for nested items
			// and keeps their groups and orders.
			foreach (XElement oItem in oRoot.Descendants().Where(o => o.Name.LocalName == "item"))
			{
				string sID = (string)oItem.Attribute(c_xAndroid + "id");
				int iID = sID == null ? 0 : m_oTable.IdOfReference(sID);
				IMenuItem oMenuItem = oMenu.Add(0, iID, 0, m_oTable.Resolve((string)oItem.Attribute(c_xAndroid + "title")) ?? "");
				if ((string)oItem.Attribute(c_xAndroid + "visible") == "false")
				{
					oMenuItem.SetVisible(false);
				}
				if ((string)oItem.Attribute(c_xAndroid + "enabled") == "false")
				{
					oMenuItem.SetEnabled(false);
				}
			}
		}

		public PreferenceScreen InflatePreferences(Context oContext, int iXmlID)
		{
			XElement oRoot = m_oTable.LoadById(iXmlID, "xml").Root;
			PreferenceScreen oScreen = new PreferenceScreen(oContext);
			AddPreferences(oContext, oRoot, oScreen);
			return oScreen;
		}

		private void AddPreferences(Context oContext, XElement oElement, PreferenceGroup oGroup)
		{
			foreach (XElement oChild in oElement.Elements())
			{
				Preference oPreference;
				switch (oChild.Name.LocalName)
				{
					case "PreferenceCategory": oPreference = new PreferenceCategory(oContext); break;
					case "PreferenceScreen": oPreference = new PreferenceScreen(oContext); break;
					case "EditTextPreference": oPreference = new EditTextPreference(oContext); break;
					case "ListPreference": oPreference = new ListPreference(oContext); break;
					case "CheckBoxPreference":
					// SwitchPreference is built as a CheckBoxPreference here, not as Android's own
					// SwitchPreference class.
					case "SwitchPreference": oPreference = new CheckBoxPreference(oContext); break;
					// Any other element, including a custom preference class, becomes a plain
					// Preference. Android would create the named class.
					default: oPreference = new Preference(oContext); break;
				}
				oPreference.Key = (string)oChild.Attribute(c_xAndroid + "key");
				oPreference.Title = m_oTable.Resolve((string)oChild.Attribute(c_xAndroid + "title"));
				oPreference.Summary = m_oTable.Resolve((string)oChild.Attribute(c_xAndroid + "summary"));
				string sDefault = (string)oChild.Attribute(c_xAndroid + "defaultValue");
				oPreference.DefaultValue = sDefault == null ? null : m_oTable.Resolve(sDefault);
				if (oPreference is EditTextPreference oEdit)
				{
					oEdit.EditText.InputType = InputTypeOf((string)oChild.Attribute(c_xAndroid + "inputType"), (string)oChild.Attribute(c_xAndroid + "password"));
				}
				if (oPreference is ListPreference oList)
				{
					oList.Entries = m_oTable.ResolveArray((string)oChild.Attribute(c_xAndroid + "entries"));
					oList.EntryValues = m_oTable.ResolveArray((string)oChild.Attribute(c_xAndroid + "entryValues"));
				}
				if (oPreference is PreferenceGroup oChildGroup)
				{
					AddPreferences(oContext, oChild, oChildGroup);
				}
				oGroup.AddPreference(oPreference);
			}
		}

		#endregion
	}
}
