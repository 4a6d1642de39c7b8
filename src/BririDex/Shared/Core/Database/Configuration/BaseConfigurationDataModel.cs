/*
 * Stores named settings in SQLite, one ConfigurationItem row per string key, with values
 * serialized to JSON by Newtonsoft. Set gets a connection, requires Initialize to succeed, then
 * finds the row by key and either updates it or inserts a new one. It reports success only when
 * exactly one row was affected. Get looks the key up without calling Initialize, deserializes the
 * stored Value into T, and returns default(T) when no row exists. The Default column is written on
 * every Set but never read here. CreateTables and DropTables manage only the ConfigurationItem
 * table.
 */
using SQLite;
using System;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;


namespace BririDex.Shared.Core.Database.Configuration
{
	public class BaseConfigurationDataModel : BaseDataModel
	{
		public BaseConfigurationDataModel()
		{
			Logger.Trace("[BaseConfigurationDataModel:BaseConfigurationDataModel]");
		}


		protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
		{
			Logger.Trace("[BaseConfigurationDataModel:CreateTables]");

			return await oConn.CreateTablesAsync(CreateFlags.None, typeof(ConfigurationItem));
		}

		protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
		{
			Logger.Trace("[BaseConfigurationDataModel:DropTables]");

			return await oConn.DropTableAsync<ConfigurationItem>();
		}



		/// <summary>
		/// The stored default is default(T), so Set&lt;int&gt;("Count", 5) writes Value "5" and
		/// Default "0", and a string setting gets Default "null".
		/// </summary>
		public virtual async Task<bool> Set<T>(string sKey, T oValue)
		{
			return await Set<T>(sKey, oValue, default(T));
		}

		public virtual async Task<bool> Set<T>(string sKey, T oValue, T oDefault)
		{
			bool bSuccess;
			int iResult;

			bSuccess = false;
			iResult = 0;

			Logger.Trace("[BaseConfigurationDataModel:Set]");

			SQLiteAsyncConnection oConn;
			oConn = GetConnection();

			// If Initialize fails, nothing is queried or written and the method returns false.
			if (await Initialize(oConn))
			{
				ParameterExpression oItemParameter;
				// Builds the predicate f => f.Key.Equals(sKey) by hand; the key is read from a
				// property of a constant object, the same shape a compiled closure would produce.
				oItemParameter = Expression.Parameter(typeof (ConfigurationItem), "f");

				Logger.Trace("[BaseConfigurationDataModel:Set] Initialized");

				ConfigurationItem oConfigurationItem = await this.QueryFirst<ConfigurationItem>(
					Expression.Lambda<Func<ConfigurationItem, bool>>(
						Expression.Call(
							Expression.Property(oItemParameter, "Key"),
							typeof(String).GetMethod("Equals", new Type[] { typeof(String) }),
							Expression.Property(Expression.Constant(new { sKey }), "sKey")),
						new ParameterExpression[] { oItemParameter }
					), oConn);

				if (oConfigurationItem != null)
				{
					Logger.Trace("[BaseConfigurationDataModel:Set] UPDATE");

					// An update replaces both Value and Default on the existing row, so its
					// ConfigurationItemId is kept.
					oConfigurationItem.Value = Newtonsoft.Json.JsonConvert.SerializeObject(oValue);
					oConfigurationItem.Default = Newtonsoft.Json.JsonConvert.SerializeObject(oDefault);

					iResult = await oConn.UpdateAsync(oConfigurationItem);
				}
				else
				{
					Logger.Trace("[BaseConfigurationDataModel:Set] INSERT");

					iResult = await oConn.InsertAsync(new ConfigurationItem() {
						Key = sKey,
						Value = Newtonsoft.Json.JsonConvert.SerializeObject(oValue),
						Default = Newtonsoft.Json.JsonConvert.SerializeObject(oDefault)
					});
				}

				// Insert and update both return a row count, and only a count of exactly 1 counts
				// as success.
				bSuccess = iResult == 1;
			}

			Logger.Trace("[BaseConfigurationDataModel:Set] bSuccess=" + bSuccess);

			return bSuccess;
		}

		public virtual async Task<T> Get<T>(string sKey)
		{
			T oResult;
			bool bSuccess;

			oResult = default(T);
			bSuccess = false;

			Logger.Trace("[BaseConfigurationDataModel:Get]");
			
			ParameterExpression oItemParameter;
			oItemParameter = Expression.Parameter(typeof (ConfigurationItem), "f");

			// This query gets no connection argument, unlike the one in Set.
			ConfigurationItem oConfigurationItem = await this.QueryFirst<ConfigurationItem>(
				Expression.Lambda<Func<ConfigurationItem, bool>>(
					Expression.Call(
						Expression.Property(oItemParameter, "Key"),
						typeof(String).GetMethod("Equals", new Type[] { typeof(String) }),
						Expression.Property(Expression.Constant(new { sKey }), "sKey")),
					new ParameterExpression[] { oItemParameter }
				));

			if (oConfigurationItem != null)
			{
				Logger.Trace("[BaseConfigurationDataModel:Get] FOUND");

				// The JSON round-trips the value: after Set<int>("Count", 5), Get<int>("Count")
				// returns 5.
				oResult = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(oConfigurationItem.Value);
				bSuccess = true;
			}

			// bSuccess is only logged, so a caller cannot tell a missing key from a stored
			// default; Get<bool> returns false in both cases.
			Logger.Trace("[BaseConfigurationDataModel:Get] oResult=" + StringUtilities.ForceString(oResult));
			Logger.Trace("[BaseConfigurationDataModel:Get] bSuccess=" + bSuccess);

			return oResult;
		}
	}
}
