// Stands in for the cloud-storage library's diagnostics: a list of loggers the app plugs into (CloudStorageLogger).
using System;
using System.Collections.Generic;

namespace CloudStorage.Common.Diagnostics
{
	/// <summary>What a logger added to Logger.Loggers implements.</summary>
	public interface ICloudStorageLogger
	{
		void Trace(string sMessage);
	}

	public static class Logger
	{
		private static readonly List<ICloudStorageLogger> c_oLoggers = new List<ICloudStorageLogger>();

		public static List<ICloudStorageLogger> Loggers
		{
			get { return c_oLoggers; }
		}

		public static void Trace(string sMessage)
		{
			ICloudStorageLogger[] aoLoggers;
			lock (c_oLoggers)
			{
				aoLoggers = c_oLoggers.ToArray();
			}
			foreach (var oLogger in aoLoggers)
			{
				try
				{
					oLogger?.Trace(sMessage);
				}
				catch (Exception)
				{
					// a failing logger must not break storage calls
				}
			}
		}
	}
}
