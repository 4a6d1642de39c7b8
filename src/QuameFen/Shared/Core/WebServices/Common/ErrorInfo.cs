/*
 * Holds a service's numeric error code and description; only zero counts as success, and new
 * instances start at -9999, so they read as errors until the code is set.
 */
namespace QuameFen.Shared.Core.WebServices.Common
{
	using BririDex.Shared.Core.Diagnostics;


	public class ErrorInfo : BririDex.Shared.Core.WebServices.BaseJsonObject
	{
		protected const int ERROR_UNINITIALIZED = -9999;

		public ErrorInfo()
		{
			Logger.Trace("[ErrorInfo:ErrorInfo]");
			Number = ERROR_UNINITIALIZED;
		}

		public int Number { get; set; }

		public string Description { get; set; }

		public bool IsSuccess() { return Number == 0; }

		public bool IsError() { return Number != 0; }
	}
}
