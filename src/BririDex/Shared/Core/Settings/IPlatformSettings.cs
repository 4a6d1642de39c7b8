/*
 * Key-value settings store with typed getters and setters for strings, ints and bools, plus
 * Refresh and Dump operations.
 */
namespace BririDex.Shared.Core.Settings
{
	public interface IPlatformSettings
	{
		void Refresh ();

		string GetString (string sKey);

		int GetInt (string sKey);

		bool GetBool (string sKey);

		void Set (string sKey, string sValue);

		void Set (string sKey, int iValue);

		void Set (string sKey, bool bValue);

		void Dump ();
	}
}
