using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveLocation
{
	/// <summary>
	/// The returned save Location response;
	/// </summary>
	public class SaveLocationResponse : RangerResponse<SaveLocationResponsePayload>
	{
		/// <summary>
		/// Constructor;
		/// </summary>
		public SaveLocationResponse()
		{
			// This type only binds SaveLocationResponsePayload to the shared response handling.
			Logger.Trace( "[SaveLocationResponse:SaveLocationResponse]" );
		}
	}// end class;
}// end namespace;
