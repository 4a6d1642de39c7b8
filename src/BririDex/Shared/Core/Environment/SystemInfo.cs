using System;

using TinyIoC;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;


namespace BririDex.Shared.Core.Environment
{
	/// <summary>
	/// Copies device details from the platform implementation registered in the container.
	/// </summary>
	public class SystemInfo : IPlatformSystemInfo
	{
		public const string DEFAULT_IP_ADDRESS = "0.0.0.0";

		public SystemInfo(TinyIoCContainer oContainer = null)
		{
			Logger.Trace("[SystemInfo:SystemInfo]");

			try
			{
				// IF WE DID NOT GET HANDED A CONTAINER, USE THE GLOBAL DEFAULT
				if (oContainer == null)
				{
					oContainer = TinyIoC.TinyIoCContainer.Current;
				}

				// Kept so GetIPAddress can resolve the platform implementation again later.
				Container = oContainer;

				IPlatformSystemInfo oPlatformSystemInfo = Container.Resolve<IPlatformSystemInfo>();

				Name = string.IsNullOrEmpty(oPlatformSystemInfo.Name) ? string.Empty : oPlatformSystemInfo.Name;
				Version = string.IsNullOrEmpty(oPlatformSystemInfo.Version) ? string.Empty : oPlatformSystemInfo.Version;
				HardwareMake = string.IsNullOrEmpty(oPlatformSystemInfo.HardwareMake) ? string.Empty : oPlatformSystemInfo.HardwareMake;
				HardwareModel = string.IsNullOrEmpty(oPlatformSystemInfo.HardwareModel) ? string.Empty : oPlatformSystemInfo.HardwareModel;
			}
			catch (Exception E)
			{
				// Unlike ApplicationInfo, properties are not reset here, so after a failure any
				// not yet assigned stay null and Container may be null.
				Logger.Trace("[SystemInfo:SystemInfo] EXCEPTION E=" + E.ToString());
			}
		}

		
		public string Name
		{
			get;
			protected set;
		}

		public string Version
		{
			get;
			protected set;
		}

		public string HardwareMake
		{
			get;
			protected set;
		}

		public string HardwareModel
		{
			get;
			protected set;
		}

		protected TinyIoCContainer Container
		{
			get;
			set;
		}

		/// <summary>
		/// SHARED VERSION OF THIS FUNCTION USES THE PLATFORM FUNCTION TO RETURN
		/// THE COMPUTER IP ADDRESS
		/// </summary>
		/// <param name="sDefault">the default to use if it can't be found</param>
		/// <returns>the computer IP address or the default address</returns>
		public string GetIPAddress(string sDefault = DEFAULT_IP_ADDRESS)
		{
			string sIPAddress = sDefault;

			Logger.Trace("[SystemInfo:GetIPAddress]");

			try
			{
				// If the constructor failed before Container was set this throws, and the catch
				// returns sDefault.
				IPlatformSystemInfo oPlatformSystemInfo = Container.Resolve<IPlatformSystemInfo>();

				// The default is passed through so the platform implementation can return it when
				// no address is found.
				sIPAddress = oPlatformSystemInfo.GetIPAddress(sIPAddress);
			}
			catch (Exception E)
			{
				Logger.Trace("[SystemInfo:GetIPAddress] EXCEPTION E=" + E.ToString());
			}

			Logger.Trace("[SystemInfo:sIPAddress]sIPAddress=" + StringUtilities.ForceString(sIPAddress));

			return sIPAddress;
		}

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
	}
}
