// Stands in for the Java runtime classes the app reaches through Mono.Android (Java.Lang, Java.IO, Java.Net, Java.Util).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Java.Lang
{
	/// <summary>Base of every Android object; also the wrapper for plain values put in Tags and adapters.</summary>
	public class Object : IDisposable
	{
		public Object()
		{
		}

		public Object(IntPtr oHandle, Android.Runtime.JniHandleOwnership eTransfer)
		{
		}

		public IntPtr Handle
		{
			get { return IntPtr.Zero; }
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool bDisposing)
		{
		}
	}

	public interface ICharSequence : IEnumerable<char>
	{
		int Length();
		char CharAt(int iIndex);
	}

	internal sealed class CharSequence : Object, ICharSequence
	{
		private readonly string m_sValue;

		public CharSequence(string sValue)
		{
			m_sValue = sValue ?? "";
		}

		public int Length()
		{
			return m_sValue.Length;
		}

		public char CharAt(int iIndex)
		{
			return m_sValue[iIndex];
		}

		public IEnumerator<char> GetEnumerator()
		{
			return m_sValue.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return m_sValue.GetEnumerator();
		}

		public override string ToString()
		{
			return m_sValue;
		}
	}

	public class ClassLoader : Object
	{
	}

	public interface IRunnable
	{
		void Run();
	}
}

namespace Java.IO
{
	/// <summary>A path on the device's disk (the data folder on this machine).</summary>
	public class File : Java.Lang.Object
	{
		public static readonly string Separator = "/";

		private readonly string m_sPath;

		public File(string sPath)
		{
			m_sPath = sPath ?? "";
		}

		public File(File oParent, string sChild)
		{
			m_sPath = System.IO.Path.Combine(oParent.AbsolutePath, sChild ?? "");
		}

		public File(string sParent, string sChild)
		{
			m_sPath = System.IO.Path.Combine(sParent ?? "", sChild ?? "");
		}

		public string AbsolutePath
		{
			get { return System.IO.Path.GetFullPath(m_sPath); }
		}

		public File AbsoluteFile
		{
			get { return new File(AbsolutePath); }
		}

		public string Path
		{
			get { return m_sPath; }
		}

		public string Name
		{
			get { return System.IO.Path.GetFileName(m_sPath); }
		}

		public bool IsDirectory
		{
			get { return System.IO.Directory.Exists(m_sPath); }
		}

		public bool Exists()
		{
			return System.IO.File.Exists(m_sPath) || System.IO.Directory.Exists(m_sPath);
		}

		public bool Mkdirs()
		{
			if (System.IO.Directory.Exists(m_sPath))
			{
				return false;
			}
			System.IO.Directory.CreateDirectory(m_sPath);
			return true;
		}

		/// <summary>
		/// Only a file is deleted here; a directory, even an empty one, is left in place and gives
		/// false, unlike java.io.File.delete, which also removes an empty directory.
		/// </summary>
		public bool Delete()
		{
			if (System.IO.File.Exists(m_sPath))
			{
				System.IO.File.Delete(m_sPath);
				return true;
			}
			return false;
		}

		public long Length()
		{
			return System.IO.File.Exists(m_sPath) ? new System.IO.FileInfo(m_sPath).Length : 0;
		}

		public override string ToString()
		{
			return m_sPath;
		}
	}
}

namespace Java.Util
{
	public interface IEnumeration
	{
		bool HasMoreElements { get; }
		Java.Lang.Object NextElement();
	}

	/// <summary>An enumeration over a fixed list.</summary>
	public class ListEnumeration : Java.Lang.Object, IEnumeration
	{
		private readonly List<Java.Lang.Object> m_oItems;
		private int m_iNext;

		public ListEnumeration(IEnumerable<Java.Lang.Object> oItems)
		{
			m_oItems = oItems.ToList();
		}

		public bool HasMoreElements
		{
			get { return m_iNext < m_oItems.Count; }
		}

		public Java.Lang.Object NextElement()
		{
			return m_oItems[m_iNext++];
		}
	}
}

namespace Java.Net
{
	public class InetAddress : Java.Lang.Object
	{
		private readonly System.Net.IPAddress m_oAddress;

		public InetAddress(System.Net.IPAddress oAddress)
		{
			m_oAddress = oAddress;
		}

		public bool IsLoopbackAddress
		{
			get { return System.Net.IPAddress.IsLoopback(m_oAddress); }
		}

		public string HostAddress
		{
			get { return m_oAddress.ToString(); }
		}

		public override string ToString()
		{
			return "/" + HostAddress;
		}
	}

	/// <summary>The machine's network interfaces, seen as the phone's.</summary>
	public class NetworkInterface : Java.Lang.Object
	{
		private readonly System.Net.NetworkInformation.NetworkInterface m_oInterface;

		private NetworkInterface(System.Net.NetworkInformation.NetworkInterface oInterface)
		{
			m_oInterface = oInterface;
		}

		public static Java.Util.IEnumeration NetworkInterfaces
		{
			get
			{
				return new Java.Util.ListEnumeration(System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
					.Select(o => (Java.Lang.Object)new NetworkInterface(o)));
			}
		}

		public Java.Util.IEnumeration InetAddresses
		{
			get
			{
				return new Java.Util.ListEnumeration(m_oInterface.GetIPProperties().UnicastAddresses
					.Select(o => (Java.Lang.Object)new InetAddress(o.Address)));
			}
		}

		public string Name
		{
			get { return m_oInterface.Name; }
		}

		public override string ToString()
		{
			return "name:" + m_oInterface.Name;
		}
	}
}
