using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveJob
{
	/// <summary>
	/// {
	///		"ret":{"status":"1","errorCode":"","errorMessage":""},
	///		"saveJobResponse":{"jobID":"0"}
	/// }
	/// </summary>
	public class SaveJobResponsePayload : RangerResponsePayload
	{
		/// <summary>
		/// Constructor;
		/// </summary>
		public SaveJobResponsePayload()
			: base()
		{
			Logger.Trace( "[SaveJobResponsePayload:SaveJobResponsePayload]" );

			// The server sends jobID as a quoted string such as "0", while this property is a
			// long, so the conversion depends on the serializer. The -1 default sets it apart from
			// the 0 in the sample body and shows when no value was read.
			JobID = -1;
		}// end ctor;

		/// <summary>
		/// The job ID value;
		/// </summary>
		public long JobID { get; set; }
	}// end class;
}// end namespace;
