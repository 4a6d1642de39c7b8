// Stands in for Android.Runtime (binding helpers and attributes) and the framework's own Android.Resource ids.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	/// <summary>Names the app's generated Resource class; the device reads ids and names from it.</summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute(string sFullName)
		{
			FullName = sFullName;
		}

		public string FullName { get; private set; }

		public bool IsApplication { get; set; }
	}

	public class JavaDictionary<K, V> : Java.Lang.Object, IDictionary<K, V>
	{
		/// <summary>
		/// Items live in a plain .NET dictionary here, while the Xamarin class wraps a
		/// java.util.HashMap through its Java handle.
		/// </summary>
		private readonly Dictionary<K, V> m_oItems = new Dictionary<K, V>();

		public JavaDictionary()
		{
		}

		public V this[K oKey] { get { return m_oItems[oKey]; } set { m_oItems[oKey] = value; } }
		public ICollection<K> Keys { get { return m_oItems.Keys; } }
		public ICollection<V> Values { get { return m_oItems.Values; } }
		public int Count { get { return m_oItems.Count; } }
		public bool IsReadOnly { get { return false; } }
		public void Add(K oKey, V oValue) { m_oItems.Add(oKey, oValue); }
		public void Add(KeyValuePair<K, V> oItem) { m_oItems.Add(oItem.Key, oItem.Value); }
		public void Clear() { m_oItems.Clear(); }
		public bool Contains(KeyValuePair<K, V> oItem) { return ((ICollection<KeyValuePair<K, V>>)m_oItems).Contains(oItem); }
		public bool ContainsKey(K oKey) { return m_oItems.ContainsKey(oKey); }
		public void CopyTo(KeyValuePair<K, V>[] oArray, int iIndex) { ((ICollection<KeyValuePair<K, V>>)m_oItems).CopyTo(oArray, iIndex); }
		public bool Remove(K oKey) { return m_oItems.Remove(oKey); }
		public bool Remove(KeyValuePair<K, V> oItem) { return ((ICollection<KeyValuePair<K, V>>)m_oItems).Remove(oItem); }
		public bool TryGetValue(K oKey, out V oValue) { return m_oItems.TryGetValue(oKey, out oValue); }
		public IEnumerator<KeyValuePair<K, V>> GetEnumerator() { return m_oItems.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return m_oItems.GetEnumerator(); }

		public override string ToString()
		{
			return "{" + string.Join(", ", m_oItems.Select(o => o.Key + "=" + o.Value)) + "}";
		}
	}

	public class JavaList<T> : List<T>, IDisposable
	{
		public JavaList()
		{
		}

		public JavaList(IEnumerable<T> oItems)
			: base(oItems)
		{
		}

		/// <summary>
		/// Empty here: the list is an ordinary List&lt;T&gt; with no Java peer to release, unlike
		/// Xamarin's JavaList, which wraps a java.util.ArrayList.
		/// </summary>
		public void Dispose()
		{
		}
	}
}

namespace Android
{
	/// <summary>The framework's own resources.</summary>
	public sealed class Resource
	{
		public sealed class Id
		{
			public const int Content = 0x01020002;
			public const int Home = 0x0102002c;
			public const int List = 0x0102000a;
			public const int Message = 0x0102000b;
			public const int Text1 = 0x01020014;
			public const int Text2 = 0x01020015;
		}

		public sealed class Layout
		{
			public const int SimpleListItem1 = 0x01090003;
			public const int SimpleListItem2 = 0x01090004;
			public const int SimpleSpinnerItem = 0x01090008;
			public const int SimpleSpinnerDropDownItem = 0x01090009;
		}

		public sealed class Drawable
		{
			public const int IcDialogAlert = 0x01080027;
		}
	}
}
