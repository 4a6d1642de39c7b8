/*
 * Types for listing inventory checks. InventoryCheckDataObject describes one check with its
 * creator, closer, dates and a list of InventoryCheckLotDataObject lots.
 * ListInventoryChecksRequestPayload carries the session and an IncludeHistory flag, and
 * ListInventoryChecksRequest wraps it and exposes it again under its own name. The response
 * payload returns the checks as a list, which ListInventoryChecksResponse wraps.
 */
using System;
using System.Collections.Generic;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryChecks
{
	public class InventoryCheckDataObject : BaseJsonObject
	{
		#region Public Properties

		/// <summary>
		/// ID
		/// </summary>
		public Int64 ID { get; set; }

		/// <summary>
		/// CompanyID
		/// </summary>
		public Int64 CompanyID { get; set; }

		/// <summary>
		/// Description
		/// </summary>
		public String Description { get; set; }

		/// <summary>
		/// CreatedUsername
		/// </summary>
		public String CreatedUsername { get; set; }

		/// <summary>
		/// CreatedDate
		/// </summary>
		public DateTime CreatedDate { get; set; }

		/// <summary>
		/// ClosedUsername
		/// </summary>
		public String ClosedUsername { get; set; }

		/// <summary>
		/// ClosedDate
		/// </summary>
		public DateTime ClosedDate { get; set; }

		/// <summary>
		/// IsDeleted
		/// </summary>
		public Boolean IsDeleted { get; set; }

		/// <summary>
		/// Lots
		/// </summary>
		public List<InventoryCheckLotDataObject> Lots { get; set; }
		#endregion

		#region Constructors

		public InventoryCheckDataObject()
		{
			Logger.Trace("[InventoryCheckDataObject:InventoryCheckDataObject]");

			ID = -1;
			CompanyID = -1;
			Description = String.Empty;
			CreatedUsername = String.Empty;
			// Both dates start at DateTime.MinValue rather than null, so code testing whether a
			// check has been given a ClosedDate must compare against that value.
			CreatedDate = DateTime.MinValue;
			ClosedUsername = String.Empty;
			ClosedDate = DateTime.MinValue;
			IsDeleted = false;
			// Lots is set to null, not to an empty list, so code walking the lots must check for
			// null first.
			Lots = null;
		}
		#endregion
	}

	public class ListInventoryChecksRequestPayload : RangerRequestPayload
	{
		#region Public Properties

		/// <summary>
		/// SessionID
		/// </summary>
		public Int64 SessionID { get; set; }

		/// <summary>
		/// IncludeHistory
		/// </summary>
		public Boolean IncludeHistory { get; set; }
		#endregion

		#region Constructors

		public ListInventoryChecksRequestPayload()
		{
			Logger.Trace("[ListInventoryChecksRequestPayload:ListInventoryChecksRequestPayload]");

			// Until they are set, SessionID is -1 and IncludeHistory is false, so a payload sent
			// unchanged carries those values.
			SessionID = -1;
			IncludeHistory = false;

		}
		#endregion
	}

	public class ListInventoryChecksResponsePayload : RangerResponsePayload
	{
		#region Public Properties

		// 
		// InventoryChecks
		//
		public List<InventoryCheckDataObject> InventoryChecks { get; set; }
		#endregion

		#region Constructors

		/// <summary>
		/// InventoryChecks is not created here and stays null until assigned.
		/// </summary>
		public ListInventoryChecksResponsePayload()
		{
			Logger.Trace("[ListInventoryChecksResponsePayload:ListInventoryChecksResponsePayload]");
		}

		#endregion
	}

	public class ListInventoryChecksResponse : RangerResponse<ListInventoryChecksResponsePayload>
	{
		#region Constructors

		public ListInventoryChecksResponse()
		{
			Logger.Trace("[ListInventoryChecksResponse:ListInventoryChecksResponse]");
		}

		#endregion
	}

	public class ListInventoryChecksRequest : RangerRequest<ListInventoryChecksRequestPayload>
	{
		#region Constructors

		public ListInventoryChecksRequest()
		{
			Logger.Trace("[ListInventoryChecksRequest:ListInventoryChecksRequest]");
		}
		#endregion

		#region Public Properties
		public ListInventoryChecksRequestPayload listInventoryChecksRequest
		{
			get { return Payload; }
		}
		#endregion
	}
}
