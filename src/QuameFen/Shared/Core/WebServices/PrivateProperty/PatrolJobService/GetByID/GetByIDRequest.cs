/*
 * Request for the getByID call. The payload carries the Int64 ID of the patrol job to fetch, and
 * req exposes that payload under that name.
 */
using System;

using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID
{
	public class GetByIDRequest : QuameFen.Shared.Core.WebServices.Common.RangerRequest<GetByIDRequestPayload>
    {
        #region Constructors
        public GetByIDRequest()
        {
            Logger.Trace("[GetByIDRequest:GetByIDRequest]");
        }
        #endregion

        #region Public pseudo-Properties
        /// <summary>
        /// Read-only alias that returns the same object as the inherited Payload.
        /// </summary>
        public GetByIDRequestPayload req
        {
            get { return Payload; }
        }
        #endregion
    }

	public class GetByIDRequestPayload : QuameFen.Shared.Core.WebServices.Common.RangerRequestPayload
	{
        #region Constructors
        public GetByIDRequestPayload()
        {
            Logger.Trace("[GetByIDRequestPayload:GetByIDRequestPayload]");
            // The ID stays 0 until the caller sets it.
            this.ID = 0;
        }
        #endregion

		public Int64 ID { get; set; } 
	}
}
