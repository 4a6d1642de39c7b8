/*
 * Response for saving an inventory check: the payload returns an ID, which starts at -1 until
 * filled in, and SaveInventoryCheckResponse wraps that payload through RangerResponse.
 */
using System;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheck
{
	public class SaveInventoryCheckResponsePayload : RangerResponsePayload
	{
		#region Public Properties

		/// <summary>
		/// ID
		/// </summary>
		public Int64 ID { get; set; }
		#endregion

		#region Constructors

		public SaveInventoryCheckResponsePayload()
		{
			Logger.Trace("[SaveInventoryCheckResponsePayload:SaveInventoryCheckResponsePayload]");

			// ID stays -1 until one is assigned.
			ID = -1;
		}

		#endregion
	}

	public class SaveInventoryCheckResponse : RangerResponse<SaveInventoryCheckResponsePayload>
	{
		#region Constructors

		public SaveInventoryCheckResponse()
		{
			Logger.Trace("[SaveInventoryCheckResponse:SaveInventoryCheckResponse]");
		}

		#endregion
	}
}
