/*
 * Holds one setting row with an auto-numbered id, an indexed key for lookups, and JSON text for
 * the value and its default.
 */
using SQLite;

using BririDex.Shared.Core.Utilities;


namespace BririDex.Shared.Core.Database.Configuration
{
	public class ConfigurationItem : BaseTable
	{
        public ConfigurationItem()
		{
		}

		[PrimaryKey, AutoIncrement]
		public int ConfigurationItemId
		{
			get;
			set;
		}

		[Indexed]
		public string Key
		{
			get;
			set;
		}

		public string Value
		{
			get;
			set;
		}

		public string Default
		{
			get;
			set;
		}
	}
}
