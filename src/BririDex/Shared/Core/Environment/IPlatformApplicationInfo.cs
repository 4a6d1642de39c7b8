/*
 * Read-only access to the application's names, version, company names and host system, all as
 * strings.
 */
namespace BririDex.Shared.Core.Environment
{
	using System;

	public interface IPlatformApplicationInfo
	{
		string AppName { get; }

		string AppShortName { get; }

		string AppVersion { get; }

		string CompanyName { get; }

		string CompanyShortName { get; }

		string HostSystem { get; }

	}
}
