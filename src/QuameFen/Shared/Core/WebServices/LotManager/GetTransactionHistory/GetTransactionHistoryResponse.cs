/*
 * Response types for the transaction-history call. HistoryDataObject holds one history entry,
 * GetTransactionHistoryResponsePayload carries a list of them, and GetTransactionHistoryResponse
 * wraps that payload through the generic RangerResponse base. Both wrapper constructors only write
 * a trace line.
 */
using System;
using System.Collections.Generic;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetTransactionHistory
{
	public class HistoryDataObject : BaseJsonObject
	{

		#region Public Properties

		public Int64 MessageID { get; set; }

		public String KeyVal { get; set; }

		public String Username { get; set; }

		public String Fullname { get; set; }

		/// <summary>
		/// Timestamp is a DateTime, while StatusTime and the formatted and time-zone-adjusted
		/// timestamps below are plain strings that this class never parses.
		/// </summary>
		public DateTime Timestamp { get; set; }

		public Int64 TransactionSessionID { get; set; }

		public String TruckNumber { get; set; }

		public String DriverName { get; set; }

		public String DriverNumber { get; set; }

		public String VIN { get; set; }

		public Int64 DriverID { get; set; }

		public Int64 CurrentMileage { get; set; }

		public Int64 Odometer { get; set; }

		public String Status { get; set; }

		public String TransactionDescription { get; set; }

		public String StatusTime { get; set; }

		public String StatusTimeFormatted { get; set; }

		public String TimestampFormatted { get; set; }

		public String TimestampFormattedTzAdjusted { get; set; }

		#endregion

		#region Constructors

		public HistoryDataObject()
		{
			MessageID = -1;
			KeyVal = String.Empty;
			Username = String.Empty;
			Fullname = String.Empty;
			Timestamp = DateTime.MinValue;
			TransactionSessionID = -1;
			TruckNumber = String.Empty;
			DriverName = String.Empty;
			DriverNumber = String.Empty;
			VIN = String.Empty;
			DriverID = -1;
			CurrentMileage = -1;
			Odometer = -1;
			Status = String.Empty;
			TransactionDescription = String.Empty;
			StatusTime = String.Empty;
			StatusTimeFormatted = String.Empty;
			TimestampFormatted = String.Empty;
			TimestampFormattedTzAdjusted = String.Empty;
		}
		#endregion
	}

	public class GetTransactionHistoryResponsePayload : RangerResponsePayload
	{
		#region Public Properties

		// 
		// Items
		//
		public List<HistoryDataObject> Items { get; set; }
		#endregion

		#region Constructors

		/// <summary>
		/// Items is not assigned here and stays null until set, so code reading the response must
		/// handle a null list as well as an empty one.
		/// </summary>
		public GetTransactionHistoryResponsePayload()
		{
			Logger.Trace("[GetTransactionHistoryResponsePayload:GetTransactionHistoryResponsePayload]");
		}

		#endregion
	}

	public class GetTransactionHistoryResponse : RangerResponse<GetTransactionHistoryResponsePayload>
	{
		#region Constructors

		public GetTransactionHistoryResponse()
		{
			Logger.Trace("[GetTransactionHistoryResponse:GetTransactionHistoryResponse]");
		}

		#endregion
	}
}
