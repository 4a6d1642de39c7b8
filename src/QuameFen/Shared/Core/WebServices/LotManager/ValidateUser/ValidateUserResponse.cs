/*
 * Response envelope for user validation, binding RangerResponse to ValidateUserResponsePayload;
 * its constructor adds only a trace line to what the base provides;
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ValidateUser
{
	/// <summary>
	/// The returned response;
	/// </summary>
	public class ValidateUserResponse : RangerResponse<ValidateUserResponsePayload>
	{
		/// <summary>
		/// Constructor;
		/// </summary>
		public ValidateUserResponse()
		{
			Logger.Trace( "[ValidateUserResponse:ValidateUserResponse]" );
		}
	}
}
