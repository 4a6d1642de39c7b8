using System;
using System.IO;

using BririDex.Shared.Core.Diagnostics;


namespace SQLite
{
	/// <summary>
	/// Stateless helpers; every call recomputes the path from the personal folder.
	/// </summary>
	public class SQLiteUtils
	{
		protected const string DEFAULT_NAME = "MyDatabase";

		protected const string DEFAULT_EXTENSION = "db3";


		public SQLiteUtils()
		{
		}


		/// <summary>
		/// Generate a valid database filename with path from application context
		/// </summary>
		/// <param name="sAppName">Application name</param>
		/// <returns>Full path of the database file</returns>
		public string GenerateDatabaseFilename(string sAppName)
		{
			// Only null falls back to the default; an empty name yields ".db3" with no base name.
			if (sAppName == null)
				sAppName = DEFAULT_NAME;

			// For example "Notes" becomes "Notes.db3".
			string sSQLiteFilename = string.Format("{0}.{1}", sAppName, DEFAULT_EXTENSION);
			Logger.Trace("[SQLiteUtils:GenerateDatabaseFilename] sSQLiteFilename=" + sSQLiteFilename);

			string sPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			string pathFull = System.IO.Path.Combine(sPath, sSQLiteFilename);
			Logger.Trace("[SQLiteUtils:GenerateDatabaseFilename] sPath=" + pathFull);
			return pathFull;
		}


		/// <summary>
		/// Check for a database file's existence
		/// </summary>
		/// <param name="sDatabaseFilename">Full path of the database file</param>
		/// <returns>True if the database file already exists and false otherwise</returns>
		public bool DatabaseExists(string sDatabaseFilename)
		{
			bool bExists = false;

			// File.Exists already returns false for null or invalid paths; any exception still
			// caught is reported as not existing.
			try
			{
				bExists = File.Exists(sDatabaseFilename);
			}
			catch (System.Exception)
			{
			}

			Logger.Trace("[SQLiteUtils:DatabaseExists] bExists=" + bExists);
			return (bExists);
		}


		/// <summary>
		/// Remove a database file if it already exists
		/// </summary>
		/// <param name="sDatabaseFilename">Full path of the database file</param>
		/// <returns>True if the database file has been deleted and false otherwise</returns>
		public bool DeleteDatabase(string sDatabaseFilename)
		{
			bool bDeleted = false;

			// An exception from the existence check or the delete is swallowed and reported as
			// false, so false means either no file or a failed delete.
			try
			{
				if (DatabaseExists(sDatabaseFilename) == true)
				{
					File.Delete(sDatabaseFilename);
					bDeleted = true;
				}
			}
			catch (System.Exception)
			{
			}

			Logger.Trace("[SQLiteUtils:DeleteDatabase] bDeleted=" + bDeleted);
			return (bDeleted);
		}
	}
}
