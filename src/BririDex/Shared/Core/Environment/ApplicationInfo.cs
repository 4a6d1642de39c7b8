/*
 * Copies application and company identity strings from the IPlatformApplicationInfo registered in
 * a TinyIoC container. When no container is passed, it uses the process-wide current container.
 * All six properties end up non-null: null or empty platform values become string.Empty. Any
 * exception while resolving or reading resets every property to empty. The values are captured
 * once in the constructor, so later changes on the platform object are not seen. ToString lists
 * the properties for trace output.
 */
using System;

using TinyIoC;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;


namespace BririDex.Shared.Core.Environment
{
	public class ApplicationInfo : IPlatformApplicationInfo
	{
		public ApplicationInfo(TinyIoCContainer oContainer = null)
		{
			Logger.Trace("[ApplicationInfo:ApplicationInfo]");

			try
			{
				// IF WE DID NOT GET HANDED A CONTAINER, USE THE GLOBAL DEFAULT
				if (oContainer == null)
				{
					oContainer = TinyIoC.TinyIoCContainer.Current;
				}

				// TinyIoC's Resolve throws when nothing is registered for the interface; the catch
				// below handles that case.
				IPlatformApplicationInfo oPlatformApplicationInfo = oContainer.Resolve<IPlatformApplicationInfo>();

				// The check maps a null platform value to string.Empty, so readers never have to
				// test for null.
				AppName = string.IsNullOrEmpty(oPlatformApplicationInfo.AppName) ? string.Empty : oPlatformApplicationInfo.AppName;
				AppShortName = string.IsNullOrEmpty(oPlatformApplicationInfo.AppShortName) ? string.Empty : oPlatformApplicationInfo.AppShortName;
				AppVersion = string.IsNullOrEmpty(oPlatformApplicationInfo.AppVersion) ? string.Empty : oPlatformApplicationInfo.AppVersion;
				CompanyName = string.IsNullOrEmpty(oPlatformApplicationInfo.CompanyName) ? string.Empty : oPlatformApplicationInfo.CompanyName;
				CompanyShortName = string.IsNullOrEmpty(oPlatformApplicationInfo.CompanyShortName) ? string.Empty : oPlatformApplicationInfo.CompanyShortName;
				HostSystem = string.IsNullOrEmpty(oPlatformApplicationInfo.HostSystem) ? string.Empty : oPlatformApplicationInfo.HostSystem;
			}
			catch (Exception E)
			{
				Logger.Trace("[ApplicationInfo:ApplicationInfo] EXCEPTION E=" + E.ToString());

				// All six are cleared, including any assigned before the failure. For example, if
				// reading HostSystem throws, the AppName already copied is still wiped.
				AppName = string.Empty;
				AppShortName = string.Empty;
				AppVersion = string.Empty;
				CompanyName = string.Empty;
				CompanyShortName = string.Empty;
				HostSystem = string.Empty;
			}
		}


		public string AppName
		{
			get;
			protected set;
		}

		public string AppShortName
		{
			get;
			protected set;
		}

		public string AppVersion
		{
			get;
			protected set;
		}

		public string CompanyName
		{
			get;
			protected set;
		}

		public string CompanyShortName
		{
			get;
			protected set;
		}

		public string HostSystem
		{
			get;
			protected set;
		}

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
	}
}
