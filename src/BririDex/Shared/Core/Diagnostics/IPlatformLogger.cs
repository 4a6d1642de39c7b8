/*
 * Defines three trace severity levels and a logger that records messages with or without a level.
 */
namespace BririDex.Shared.Core.Diagnostics
{
	public enum TraceLevel
	{
		Info,
		Warning,
		Error	
	}

	public interface IPlatformLogger
	{
		void Trace (string sMessage);

		void Trace (string sMessage, TraceLevel eTraveLevel);
	}
}
