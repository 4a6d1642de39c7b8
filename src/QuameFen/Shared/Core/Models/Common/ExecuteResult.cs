namespace QuameFen.Shared.Core.Models.Common
{
	using BririDex.Shared.Core.Models;
	using QuameFen.Shared.Core.WebServices.Common;

	/// <summary>
	/// Outcome of a model operation: Success, the service's error code and message, and the
	/// exchange behind it.
	/// </summary>
	public class ExecuteResult : BaseExecuteResult
	{
		public ExecuteResult () : base()
		{
			StatusMessage = string.Empty;
		}

		public string StatusMessage { get; set; }

		/// <summary>
		/// Copies the reply's error number and description; Success is left to the caller.
		/// </summary>
		public void SetErrorDetails (ErrorInfo oErrorInfo)
		{
			if (oErrorInfo != null)
			{
				ErrorCode = oErrorInfo.Number;
				ErrorMessage = oErrorInfo.Description;
			}
		}
	}

	/// <summary>
	/// Result starts as default(T) until the operation sets it.
	/// </summary>
	public class ExecuteResult<T> : ExecuteResult
	{
		public ExecuteResult () : base()
		{
			Result = default(T);
		}

		public T Result { get; set; }
	}
}
