/*
 * Response for the getByID call. Its payload holds the returned patrol jobs as PatrolDataObject
 * entries.
 */
using System.Collections.Generic;

using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID
{
    public class GetByIDResponse : QuameFen.Shared.Core.WebServices.Common.RangerResponse<GetByIDResponsePayload>
    {
        #region Constructors
        public GetByIDResponse()
        {
            Logger.Trace("[GetByIDResponse:GetByIDResponse]");
        }
        #endregion
    }

	public class GetByIDResponsePayload : QuameFen.Shared.Core.WebServices.Common.RangerResponsePayload
	{
        #region Constructors
        public GetByIDResponsePayload()
        {
            Logger.Trace("[GetByIDResponsePayload:GetByIDResponsePayload]");
        }
        #endregion

		/// <summary>
		/// A list rather than a single object. No constructor creates it, so it stays null until it
		/// is assigned or filled by deserialization.
		/// </summary>
		public List<Common.PatrolDataObject> PatrolJobs { get; set; }
	} 
}
