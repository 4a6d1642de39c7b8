/*
 * Abstract base for request objects that BaseService serializes and posts; constructing one only
 * writes a trace entry.
 */
#region Required Namespaces

using Newtonsoft.Json;
using BririDex.Shared.Core.Diagnostics;

#endregion

namespace BririDex.Shared.Core.WebServices {
	public abstract class BaseRequest : BaseJsonObject {
		#region Constructor
		public BaseRequest() {
			Logger.Trace("[BaseRequest:BaseRequest]");
		}
		#endregion

		
	}
}
