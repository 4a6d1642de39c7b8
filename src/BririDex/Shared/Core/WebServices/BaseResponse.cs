/*
 * Abstract base for reply types BaseService deserializes into; constructing one only writes a
 * trace entry.
 */
#region Required Namespaces

using Newtonsoft.Json;
using BririDex.Shared.Core.Diagnostics;

#endregion

namespace BririDex.Shared.Core.WebServices {
	public abstract class BaseResponse : BaseJsonObject {
		#region Constructor
		public BaseResponse() {
			Logger.Trace("[BaseResponse:BaseResponse]");
		}
		#endregion

		
	}
}
