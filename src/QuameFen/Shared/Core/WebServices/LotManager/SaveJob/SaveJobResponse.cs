using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveJob
{
	/// <summary>
	/// The returned response;
	/// </summary>
	public class SaveJobResponse : RangerResponse<SaveJobResponsePayload>
	{
		/// <summary>
		/// Constructor;
		/// </summary>
		public SaveJobResponse()
		{
			// All parsing lives in the generic base; this type only fixes the payload type to
			// SaveJobResponsePayload.
			Logger.Trace( "[SaveJobResponse:SaveJobResponse]" );
		}
	}// end class;
}// end namespace;
