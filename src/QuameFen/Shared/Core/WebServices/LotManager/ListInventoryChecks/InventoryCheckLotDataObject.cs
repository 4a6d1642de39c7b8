/*
 * One lot entry of an inventory check as listed by the service: an ID that starts at -1 and a
 * Description that starts empty, so an unfilled entry never has a null description.
 */
using System;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryChecks
{
	public class InventoryCheckLotDataObject : BaseJsonObject
	{
		#region Public Properties

		/// <summary>
		/// ID
		/// </summary>
		public Int64 ID { get; set; }

		/// <summary>
		/// Description
		/// </summary>
		public String Description { get; set; }
		#endregion

		#region Constructors

		public InventoryCheckLotDataObject()
		{
			Logger.Trace("[InventoryCheckLotDataObject:InventoryCheckLotDataObject]");

			ID = -1;
			Description = String.Empty;
		}
		#endregion
	}
}
