using System.Text;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Encryption;

namespace QuameFen.Shared.Core.Encryption {
	/// <summary>
	/// The app's AES key and vector: the login password and the cloud credentials the server sends
	/// go through it. The server stand-in holds the same pair.
	/// </summary>
	public class RangerEncryption : SimpleAES {
		#region Constructors
		public RangerEncryption() : base() {
			Logger.Trace("[RangerEncryption:RangerEncryption]");

			Key = Encoding.ASCII.GetBytes("RangerStandInKey-0123456789abcde");
			InitializationVector = Encoding.ASCII.GetBytes("RangerStandInIV!");
		}
		#endregion
	}
}
