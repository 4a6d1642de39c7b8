/*
 * Read-only operating system and hardware strings, plus an IP address lookup that takes a default
 * string.
 */
namespace BririDex.Shared.Core.Environment
{
	using System;

	public interface IPlatformSystemInfo
	{
		string Name { get; }

		string Version { get; }

		string HardwareMake { get; }

		string HardwareModel { get; }

		string GetIPAddress (string sDefault);
	}
}
