#region Required Namespaces
using BririDex.Shared.Core.Utilities;
#endregion

namespace BririDex.Shared.Core.WebServices {
	/// <summary>
	/// Base type for every object carried as JSON to or from a service; Json.NET does the
	/// (de)serialization, this only lists the values for trace output.
	/// </summary>
	public abstract class BaseJsonObject {
		#region Overrides of Object
		public override string ToString() {
			return StringUtilities.GetProperties(this);
		}
		#endregion
	}
}
