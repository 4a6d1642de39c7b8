using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveLocation
{
	/// <summary>
	/// {
	///		"ret":{"status":"1","errorCode":"","errorMessage":""},
	///		"saveLocationResponse":{"jobID":"0"}
	/// }
	/// </summary>
	public class SaveLocationResponsePayload : RangerResponsePayload
	{
		/// <summary>
		/// Constructor;
		/// </summary>
		public SaveLocationResponsePayload()
			: base()
		{
			Logger.Trace( "[SaveLocationResponsePayload:SaveLocationResponsePayload]" );

			// As in the save-job reply, jobID arrives as the quoted string "0"; -1 stays only if
			// no value was read into it.
			JobID = -1;
		}// end ctor;

		/// <summary>
		/// The job ID value;
		/// </summary>
		public long JobID { get; set; }
	}// end class;
}// end namespace;
