/*
 * Response side of the condition listing: the payload holds a list of ConditionDataObject items,
 * and the response wraps it through RangerResponse.
 */
using System.Collections.Generic;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListCondition
{		
	public class ListConditionResponsePayload : RangerResponsePayload
	{
		#region Public Properties

		// 
		// Items
		//
		public List<ConditionDataObject> Items { get; set; }
		#endregion

		#region Constructors

		/// <summary>
		/// Items is not created here, so it is null until assigned and readers must allow for that.
		/// </summary>
		public ListConditionResponsePayload()
		{
			Logger.Trace("[ListConditionResponsePayload:ListConditionResponsePayload]");
		}

		#endregion
	}

	public class ListConditionResponse : RangerResponse<ListConditionResponsePayload>
	{
		#region Constructors

		public ListConditionResponse()
		{
			Logger.Trace("[ListConditionResponse:ListConditionResponse]");
		}

		#endregion
	}
}
