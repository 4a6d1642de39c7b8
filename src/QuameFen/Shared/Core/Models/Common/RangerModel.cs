/*
 * Gives derived models shared helpers for reading and writing configuration values and for
 * recording outbox delivery attempts as app events. Each configuration helper resolves
 * ConfigurationDataModel from the TinyIoC container at call time, so the container must be set up
 * before any of them is called. The outbox helper builds a multi-line summary of a message and its
 * transport result, then stores it through a new AppEventModel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Types;

using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Models;
using BririDex.Shared.Core.Utilities;

using Nito.AsyncEx;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.Common
{
	public class RangerModel : BaseModel
	{
		#region Helper Methods

		/// <summary>
		/// Returns default(T) without touching the store when the key is null or empty or no
		/// ConfigurationDataModel resolves; the trace logs the key and the result either way.
		/// </summary>
		protected async Task<T> GetConfigurationValue<T>(string sKey)
		{
			T oRetVal = default(T);
			if (!string.IsNullOrEmpty(sKey))
			{
				ConfigurationDataModel oConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
				if (oConfigurationDataModel != null)
				{
					oRetVal = await oConfigurationDataModel.Get<T>(sKey);
				}
			}

			Logger.Trace($"[RangerModel:GetConfigurationValue] {sKey.ForceString("NULL!!")}={oRetVal.ForceString("NULL!!")}");

			return (oRetVal);
		}

		/// <summary>
		/// Reports false for an empty key or an unresolved data model; the value is traced only
		/// when the store confirms the write.
		/// </summary>
		protected async Task<bool> SetConfigurationValue<T>(string sKey, T oValue)
		{
			bool bSuccess = false;
			if (!string.IsNullOrEmpty(sKey))
			{
				ConfigurationDataModel oConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
				if (oConfigurationDataModel != null)
				{
					bSuccess = await oConfigurationDataModel.Set(sKey, oValue);
				}
			}

			if (bSuccess == true)
			{
				Logger.Trace($"[RangerModel:SetConfigurationValue] {sKey.ForceString("NULL!!")}={oValue.ForceString("NULL!!")}");
			}
			else
			{
				Logger.Trace($"[RangerModel:SetConfigurationValue] bSuccess={bSuccess}");
			}

			return (bSuccess);
		}

		/// <summary>
		/// Appends the saved lots to the caller's list, which changes that list, or to a new list
		/// when none is passed.
		/// </summary>
		public async Task<List<Lot>> GetLots(List<Lot> oList = null)
		{
			try
			{
				if (oList == null)
				{
					oList = new List<Lot>();
				}

				{
					ConfigurationDataModel oConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
	                Lots oSavedList = await oConfigurationDataModel.Get<Lots>("LotList");
		            // If the read yields null, AddRange throws and the empty catch returns the
		            // list unchanged; any other exception is swallowed the same way.
		            oList.AddRange(oSavedList);
				}
			}
			catch (Exception)
			{
			}

			return (oList);
		}
		#endregion

		#region AppEvent Methods

		protected async Task<bool> LogAppEvent(OutboxMessage oOutboxMessage, OutboxResult oOutboxResult)
		{
			bool bSuccess = false;

			StringBuilder oStringBuilder = new StringBuilder();

			// Success falls back to false when there is no result, so this line is always written.
			oStringBuilder.Append("Success=").Append((oOutboxResult != null) ? oOutboxResult.Sent : false);

			if (oOutboxMessage != null)
			{
				oStringBuilder.Append(", ");
				oStringBuilder.Append("OutboxMessageId=").Append(oOutboxMessage.OutboxMessageId);
				oStringBuilder.Append("\n");

				string sMessageTypeName = oOutboxMessage.MessageTypeName.ForceString();
				int iIndex = sMessageTypeName.LastIndexOf('.');
				// Keeps only the text after the last dot, e.g. "A.B.Order" becomes "Order"; a name
				// that ends in a dot stays whole.
				if ((iIndex >= 0) && ((iIndex + 1) < sMessageTypeName.Length))
				{
					sMessageTypeName = sMessageTypeName.Substring(iIndex + 1);
				}
				oStringBuilder.Append("MessageTypeName=").Append(sMessageTypeName);
				oStringBuilder.Append("\n");

				// Shows the attempt counting from one: with TotalAttempts 0 this prints Attempt=1.
				oStringBuilder.Append("Attempt=").Append((oOutboxMessage.TotalAttempts + 1));
			}

			if ((oOutboxResult != null) && (oOutboxResult.TransactionMetaData != null))
			{
				oStringBuilder.Append("\n");
				string sRequestJson = oOutboxResult.TransactionMetaData.RequestJson;
				oStringBuilder.Append("Request=").Append(sRequestJson ?? "NULL");
				oStringBuilder.Append("\n");

				oStringBuilder.Append("Status=").Append(oOutboxResult.TransactionMetaData.StatusCode);
				oStringBuilder.Append("\n");
				string sResponseJson = oOutboxResult.TransactionMetaData.ResponseJson;
				oStringBuilder.Append("Response=").Append(sResponseJson ?? "NULL");
			}

			AppEventModel oAppEventModel = new AppEventModel();

			bSuccess = await oAppEventModel.Add("Outbox", oStringBuilder.ToString(), AppEventCategoryType.Communication, AppEventPriorityType.Informative);

			Logger.Trace($"[RangerModel:LogAppEvent] bSuccess={bSuccess}");

			return (bSuccess);
		}

		#endregion
	}
}
