/*
 * Request for the vehicle make and model list: the payload carries only a session ID, which starts
 * at -1, and ListVehicleMakesAndModelsRequest wraps it through RangerRequest.
 */
using System;
using System.Runtime.Serialization.Json;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListVehicleMakesAndModels
{
	public class ListVehicleMakesAndModelsRequestPayload : RangerRequestPayload
	{
		#region Public Properties

		/// <summary>
		/// SessionID
		/// </summary>
		public Int64 SessionID { get; set; }
		#endregion

		#region Constructors

		public ListVehicleMakesAndModelsRequestPayload()
		{
			Logger.Trace("[ListVehicleMakesAndModelsRequestPayload:ListVehicleMakesAndModelsRequestPayload]");

			// SessionID is the payload's only field, and -1 stays in place until the caller sets a
			// session.
			SessionID = -1;
		}
		#endregion
	}

	/// <summary>
	/// MakesAndModelsRequest
	/// </summary>
	public class ListVehicleMakesAndModelsRequest : RangerRequest<ListVehicleMakesAndModelsRequestPayload>
	{
		#region Constructors

		public ListVehicleMakesAndModelsRequest()
		{
			Logger.Trace("[ListVehicleMakesAndModelsRequest:ListVehicleMakesAndModelsRequest]");
		}
		#endregion

		#region Public Properties
		public ListVehicleMakesAndModelsRequestPayload listVehicleMakesAndModelsRequest
		{
			get { return Payload; }
		}
		#endregion
	}
}
