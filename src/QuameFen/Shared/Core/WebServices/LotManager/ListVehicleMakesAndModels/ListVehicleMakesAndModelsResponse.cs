/*
 * Response side of the make and model listing. MakeAndModelDataObject pairs one make with one
 * model, the payload returns a list of these pairs as MakesAndModels, and the response wraps that
 * payload through RangerResponse.
 */
using System;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;
using System.Collections.Generic;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListVehicleMakesAndModels
{
	public class MakeAndModelDataObject : BaseJsonObject
	{
		#region Public Properties
		/// <summary>
		/// Make
		/// </summary>
		public String Make { get; set; }

		/// <summary>
		/// Model
		/// </summary>
		public String Model { get; set; }
		#endregion

		#region Constructors

		public MakeAndModelDataObject()
		{
			// Both strings start empty, so an unfilled pair has no null fields.
			Make = string.Empty;
			Model = string.Empty;
		}
		#endregion
	}

	public class ListVehicleMakesAndModelsResponsePayload : RangerResponsePayload
	{
		#region Public Properties

		/// <summary>
		/// List of Makes and Models
		/// </summary>
		public List<MakeAndModelDataObject> MakesAndModels { get; set; }
		#endregion

		#region Constructors

		/// <summary>
		/// MakesAndModels is not created here and stays null until assigned.
		/// </summary>
		public ListVehicleMakesAndModelsResponsePayload()
		{
			Logger.Trace("[ListVehicleMakesAndModelsResponsePayload:ListVehicleMakesAndModelsResponsePayload]");
		}

		#endregion
	}

	public class ListVehicleMakesAndModelsResponse : RangerResponse<ListVehicleMakesAndModelsResponsePayload>
	{
		#region Constructors
		
		public ListVehicleMakesAndModelsResponse()
		{
			Logger.Trace("[ListVehicleMakesAndModelsResponse:ListVehicleMakesAndModelsResponse]");
		}

		#endregion
	}
}
