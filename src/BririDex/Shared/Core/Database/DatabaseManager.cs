/*
 * Opens an async SQLite connection to a file whose path SQLiteUtils derives from DatabaseName. The
 * constructor connects right away, so a new manager is ready to use. Close clears the connection
 * pool and sets Connection to null. Reset runs Close and then reconnects to a freshly generated
 * file name.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using SQLite;

namespace BririDex.Shared.Core.Database
{
	public class DatabaseManager
	{
		/// <summary>
		/// A null name is passed on to GenerateDatabaseFilename unchanged; the trace prints NULL!!
		/// for it.
		/// </summary>
		public DatabaseManager() : this (null) {
		}

		public DatabaseManager(string sDatabaseName) {
			Logger.Trace("[DatabaseManager:DatabaseManager] sDatabaseName=" + (sDatabaseName == null ? "NULL!!" : sDatabaseName));

			DatabaseName = sDatabaseName;
			FileName = string.Empty;
			Connection = null;

			CreateAndConnect ();
		}

		public string DatabaseName{ get; protected set;}
		public string FileName{ get; protected set; }
		public SQLiteAsyncConnection Connection{ get; protected set; }

		protected bool CreateAndConnect() {
			Logger.Trace("[DatabaseManager:CreateAndConnect]");

			var sqliteUtils = new SQLiteUtils ();
			FileName = sqliteUtils.GenerateDatabaseFilename (DatabaseName);
			// With storeDateTimeAsTicks set, DateTime values are written as tick counts.
			Connection = new SQLiteAsyncConnection (FileName, storeDateTimeAsTicks: true);

			return true;
		}

		public bool Reset() {
			Logger.Trace("[DatabaseManager:Reset]");

			Close ();
			CreateAndConnect ();

			return true;
		}

		public bool Close() {
			Logger.Trace("[DatabaseManager:Close]");

			// ResetPool is static, so it clears the pool shared by every SQLiteAsyncConnection,
			// not only this instance's.
			SQLiteAsyncConnection.ResetPool ();
			Connection = null;

			return true;
		}

		public override string ToString() {
			return StringUtilities.GetProperties (this);
		}
	}
}
