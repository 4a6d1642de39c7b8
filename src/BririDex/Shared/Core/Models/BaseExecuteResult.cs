/*
 * Carries the outcome of an operation. It starts as a failure with ErrorCode -1, an empty message
 * and no transaction metadata, so Success stays false until a caller sets it. The generic form
 * adds a typed Result payload.
 */
using BririDex.Shared.Core.Utilities;


namespace BririDex.Shared.Core.Models
{
    public class BaseExecuteResult
    {
        public BaseExecuteResult()
        {
			Success = false;
			ErrorCode = -1;
			ErrorMessage = string.Empty;
            TransactionMetaData = null;
        }

        public bool Success
        {
            get;
            set;
        }

        public int ErrorCode
        {
            get;
            set;
        }

        public string ErrorMessage
        {
            get;
            set;
        }

        public TransactionMetaData TransactionMetaData
        {
            get;
            set;
        }

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
    }
    
    public class BaseExecuteResult<T> : BaseExecuteResult
    {
        public BaseExecuteResult() : base()
        {
            // Result starts as default(T), for example 0 for BaseExecuteResult<int> and null for
            // reference types.
            Result = default(T);
        }

        public T Result
        {
            get;
            set;
        }
    }
}
