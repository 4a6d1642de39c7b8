/*
 * Request body for the transaction-history call: a session, a job and a row count, each starting
 * at a placeholder value so an unfilled payload is easy to recognize.
 */
using System;
using System.Runtime.Serialization.Json;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetTransactionHistory
{
	public class GetTransactionHistoryRequestPayload : RangerRequestPayload
	{
		#region Public Properties

		// 
		// SessionID
		// 
		public Int64 SessionID { get; set; }

		// 
		// JobID
		// 
		public Int64 JobID { get; set; }

		// 
		// RowCount
		// 
		public String RowCount { get; set; }
		#endregion

		#region Constructors

		public GetTransactionHistoryRequestPayload()
		{
			Logger.Trace("[GetTransactionHistoryRequestPayload:GetTransactionHistoryRequestPayload]");

			// SessionID and JobID start at -1, while RowCount is a string rather than a number and
			// starts empty instead of null.
			SessionID = -1;
			JobID = -1;
			RowCount = String.Empty;

		}
		#endregion
	}
}
