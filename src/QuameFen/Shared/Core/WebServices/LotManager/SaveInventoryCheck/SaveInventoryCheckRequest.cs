/*
 * Request for saving an inventory check. LotDataObject names one lot by ID,
 * SaveInventoryCheckRequestPayload carries the check's fields and its lots, and
 * SaveInventoryCheckRequest wraps the payload and exposes it again under its own name.
 */
using System;
using System.Collections.Generic;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheck
{
	public class LotDataObject : BaseJsonObject
	{
		#region Public Properties

		/// <summary>
		/// ID
		/// </summary>
		public Int64 ID { get; set; }
		#endregion

		#region Constructors

		public LotDataObject()
		{
			ID = -1;
		}
		#endregion
	}

	public class SaveInventoryCheckRequestPayload : RangerRequestPayload
	{
		#region Public Properties

		/// <summary>
		/// SessionID
		/// </summary>
		public Int64 SessionID { get; set; }

		/// <summary>
		/// ID
		/// </summary>
		public Nullable<Int64> ID { get; set; }

		/// <summary>
		/// Description
		/// </summary>
		public String Description { get; set; }

		/// <summary>
		/// CreatedDate
		/// </summary>
		public String CreatedDate { get; set; }

		/// <summary>
		/// ClosedDate
		/// </summary>
		public String ClosedDate { get; set; }

		/// <summary>
		/// IsDeleted
		/// </summary>
		public Boolean IsDeleted { get; set; }

		/// <summary>
		/// Lots
		/// </summary>
		public List<LotDataObject> Lots { get; set; }
		#endregion

		#region Constructors

		public SaveInventoryCheckRequestPayload()
		{
			Logger.Trace("[SaveInventoryCheckRequestPayload:SaveInventoryCheckRequestPayload]");

			SessionID = -1;
			// ID starts as null rather than -1, so a payload whose ID is never set carries no
			// check ID.
			ID = null;
			Description = string.Empty;
			// The dates are strings here, while InventoryCheckDataObject holds them as DateTime,
			// so a caller copying a listed check must turn them into strings.
			CreatedDate = string.Empty;
			ClosedDate = string.Empty;
			IsDeleted = false;
			// Lots starts as an empty list, so callers can add lots right away without creating
			// the list first.
			Lots = new List<LotDataObject>();
		}
		#endregion
	}

	public class SaveInventoryCheckRequest : RangerRequest<SaveInventoryCheckRequestPayload>
	{
		#region Constructors

		public SaveInventoryCheckRequest()
		{
			Logger.Trace("[SaveInventoryCheckRequest:SaveInventoryCheckRequest]");
		}
		#endregion

		#region Public Properties
		public SaveInventoryCheckRequestPayload saveInventoryCheckRequest
		{
			get { return Payload; }
		}
		#endregion
	}
}
