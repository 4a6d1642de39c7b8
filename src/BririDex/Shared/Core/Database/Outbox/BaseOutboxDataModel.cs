using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

using SQLite;
using Newtonsoft.Json;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Core.Database.Outbox
{
	/// <summary>
	/// CLASS:  BaseOutboxDataModel
	/// </summary>
	public class BaseOutboxDataModel : BaseDataModel
	{
		/// <summary>
		/// CONSTRUCTOR
		/// </summary>
		public BaseOutboxDataModel()
		{
			Logger.Trace("[BaseOutboxDataModel:BaseOutboxDataModel]");
		}

		/// <summary>
		/// FUNCTION:  CreateTables
		/// </summary>
		protected async override Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
		{
			Logger.Trace("[BaseOutboxDataModel:CreateTables]");

			// Only OutboxMessage is created here; DropTables must remove the same set of tables.
			return await oConn.CreateTablesAsync(CreateFlags.None, typeof(OutboxMessage));
		}

		/// <summary>
		/// FUNCTION:  DropTables
		/// </summary>
		protected async override Task<int> DropTables(SQLiteAsyncConnection oConn)
		{
			Logger.Trace("[BaseOutboxDataModel:DropTables]");

			return await oConn.DropTableAsync<OutboxMessage>();
		}
		
		/// <summary>
		/// Enqueues the message with normal priority, no context object, and no lookup token and/or object
		/// </summary>
		/// <param name="oMessage">Message to enqueue</param>
		/// <returns>Success is true, failure is false</returns>
		public virtual async Task<bool> Enqueue(Object oMessage)
		{
			return await Enqueue(oMessage, null, OutboxMessagePriority.Normal, null, null);
		}
		
		/// <summary>
		/// Enqueues the message with normal priority and no lookup token and/or object
		/// </summary>
		/// <param name="oMessage">Message to enqueue</param>
		/// <param name="oContext">Context object</param>
		/// <returns>Success is true, failure is false</returns>
		public virtual async Task<bool> Enqueue(Object oMessage, Object oContext)
		{
			return await Enqueue(oMessage, oContext, OutboxMessagePriority.Normal, null, null);
		}
		
		/// <summary>
		/// Enqueues the object within the outbox
		/// </summary>
		/// <param name="oMessage">Message to enqueue</param>
		/// <param name="oContext">Context object</param>
		/// <param name="ePriority">Priority of the message</param>
		/// <param name="sLookupToken">Optional identifier to distinguish the message for lookup operations</param>
		/// <param name="oLookup">Optional object used for message lookup</param>
		/// <returns>Success is true, failure is false</returns>
		public virtual async Task<bool> Enqueue(Object oMessage, Object oContext, OutboxMessagePriority ePriority, string sLookupToken, Object oLookup)
		{
			bool bSuccess = false;
			int iResult = 0;
            SQLiteAsyncConnection oConn;

			Logger.Trace("[BaseOutboxDataModel:Enqueue] ePriority=" + ePriority);

			// A null message is never stored, and the method returns false without opening a
			// connection.
			if (oMessage != null)
			{
				oConn = GetConnection();
                // Initialize is awaited before any table access so the OutboxMessage table exists
                // first. The same guard is repeated in each method that uses a connection.
                if (await Initialize(oConn) == true)
				{
					Logger.Trace("[BaseOutboxDataModel:Enqueue] Initialized");

					Logger.Trace("[BaseOutboxDataModel:Enqueue] oMessage.GetType().FullName=" + oMessage.GetType().FullName);

					// Every insert starts the row with zero attempts and a LastAttemptedDate of
					// DateTime.MinValue. A null context or lookup object is still serialized, so
					// those columns hold JSON text rather than NULL.
					iResult = await oConn.InsertAsync(new OutboxMessage()
					{
						Priority = ePriority,
						CreatedDate = DateTime.Now,
						LastAttemptedDate = DateTime.MinValue,
						TotalAttempts = 0,
						MessageTypeName = oMessage.GetType().FullName,
						MessageJson = JsonConvert.SerializeObject(oMessage),
						ContextJson = JsonConvert.SerializeObject(oContext),
						LookupToken = sLookupToken,
						LookupJson = JsonConvert.SerializeObject(oLookup),
					});
					// One inserted row is the only outcome that counts as success.
					bSuccess = (iResult == 1);
				}
			}

			Logger.Trace("[BaseOutboxDataModel:Enqueue] bSuccess=" + bSuccess);

			return bSuccess;
		}

		/// <summary>
		/// Deletes the specified message
		/// </summary>
		/// <param name="oOutboxMessage">OutboxMessage to dequeue</param>
		/// <returns>Success is true, failure is false</returns>
		public virtual async Task<bool> Dequeue(OutboxMessage oOutboxMessage)
		{
			bool bSuccess = false;
			int iResult = 0;
			SQLiteAsyncConnection oConn;

			Logger.Trace("[BaseOutboxDataModel:Dequeue]");

			oConn = GetConnection();
            if (await Initialize(oConn) == true)
			{
				Logger.Trace("[BaseOutboxDataModel:Dequeue] Initialized");

				// DeleteAsync deletes by the object's primary key, so the argument must carry the
				// OutboxMessageId of a stored row. A row that is already gone gives a result of 0
				// and therefore false.
				iResult = await oConn.DeleteAsync(oOutboxMessage);
				bSuccess = (iResult == 1);
			}

			Logger.Trace("[BaseOutboxDataModel:Dequeue] bSuccess=" + bSuccess);

			return bSuccess;
		}

		/// <summary>
		/// Updates the LastAttemptedDate and TotalAttempts fields, based on the message being sent unsuccessfully
		/// </summary>
		/// <param name="oOutboxMessage">OutboxMessage object returned from lookup</param>
		/// <returns>Success is true, failure is false</returns>
		public virtual async Task<bool> SendFailed(OutboxMessage oOutboxMessage)
		{
			bool bSuccess = false;
			int iResult = 0;
			SQLiteAsyncConnection oConn;

			Logger.Trace("[BaseOutboxDataModel:SendFailed]");

			oConn = GetConnection();
            if (await Initialize(oConn) == true)
			{
				// The filter is built as an expression tree on OutboxMessageId so it can be handed
				// to QueryFirst. The message passed in is used only for its id; its own
				// LastAttemptedDate and TotalAttempts are ignored, and the stored row is re-read.
				var t = Expression.Parameter(typeof(OutboxMessage), "f");

				Logger.Trace("[BaseOutboxDataModel:SendFailed] Initialized");

				OutboxMessage oQueryResult = await QueryFirst<OutboxMessage>(
					Expression.Lambda<Func<OutboxMessage, bool>>
					(
						Expression.Equal(
							Expression.Property(t, typeof(OutboxMessage).GetMethod("get_OutboxMessageId")),
							Expression.Property(Expression.Constant(oOutboxMessage, typeof(OutboxMessage)), typeof(OutboxMessage).GetMethod("get_OutboxMessageId"))
						), t
					), oConn
				);
				// If no row has this id, for example because it was already dequeued, nothing is
				// written and false is returned.
				if (oQueryResult != null)
				{
					// Attempt data is updated on the freshly queried row, so the passed-in
					// instance keeps its old values. Callers that want the new count must read it
					// again, for example through Peek.
					oQueryResult.LastAttemptedDate = DateTime.Now;
					oQueryResult.TotalAttempts++;

					Logger.Trace("[BaseOutboxDataModel:SendFailed] Updating oQueryResult=" + oQueryResult);

					iResult = await oConn.UpdateAsync(oQueryResult);
					Logger.Trace("[BaseOutboxDataModel:SendFailed] iResult=" + iResult);

					bSuccess = (iResult == 1);
				}
			}

			Logger.Trace("[BaseOutboxDataModel:SendFailed] bSuccess=" + bSuccess);

			return bSuccess;
		}
		
		/// <summary>
		/// Returns the next outbox message, ordered by priority and then by message id
		/// </summary>
		/// <returns>The first outbox message in that order, or null if none exist</returns>
		public virtual async Task<OutboxMessage> Peek()
		{
			OutboxMessage oResult = null;
			OutboxMessage	oOutboxMessage;
			var parameterExpressionPriority = Expression.Parameter(typeof(OutboxMessage), "s");
			var parameterExpressionId = Expression.Parameter(typeof(OutboxMessage), "s");

			Logger.Trace("[BaseOutboxDataModel:Peek]");

			// Order first by priority, then by message id
			var listExpressionOrderBy = new List<Expression<Func<OutboxMessage, int>>>() 
			{ 
				Expression.Lambda<Func<OutboxMessage, int>>(
					Expression.Convert(
						Expression.Property(parameterExpressionPriority, typeof(OutboxMessage).GetMethod("get_Priority")), typeof(int)), 
					parameterExpressionPriority),
				Expression.Lambda<Func<OutboxMessage, int>>(
					Expression.Property(parameterExpressionId, typeof(OutboxMessage).GetMethod("get_OutboxMessageId")), 
					parameterExpressionId),
			};
			// Both keys sort ascending, so the lowest Priority value comes first and, within one
			// priority, the lowest OutboxMessageId. Ties on priority therefore resolve in
			// insertion order only as far as ids grow with each insert.
			var listBool = new List<bool>() { true , true };
			// No filter is passed, so the whole table is considered and only the first row in that
			// order comes back.
			oOutboxMessage = await QueryFirst<OutboxMessage, int>(null, listExpressionOrderBy, listBool, null);
			if (oOutboxMessage != null)
			{
				Logger.Trace("[BaseOutboxDataModel:Peek] Found");
				oResult = oOutboxMessage;
			}

			Logger.Trace("[BaseOutboxDataModel:Peek] oResult=" + StringUtilities.ForceString(oResult));
			Logger.Trace("[BaseOutboxDataModel:Peek] Complete");

			return oResult;
		}

		/// <summary>
		/// Queries the pending count
		/// </summary>
		/// <returns>Number of records in the outbox, or -1 if the database could not be initialized</returns>
		public async Task<int> QueryPendingCount()
		{
			// The value -1 is kept only when initialization fails, so callers can tell it apart
			// from an empty outbox, which gives 0.
			int iResult = -1;
			SQLiteAsyncConnection oConn;

			Logger.Trace("[BaseOutboxDataModel:QueryPendingCount]");

			oConn = GetConnection();
            if (await Initialize(oConn) == true)
			{
				// Raw SQL depends on the table being named OutboxMessage. Renaming the table
				// through a mapping attribute would break this count.
				iResult = await oConn.ExecuteScalarAsync<int>("select count(*) from OutboxMessage");
			}

			Logger.Trace("[BaseOutboxDataModel:QueryPendingCount] iResult=" + iResult);

			return iResult;
		}
		
		/// <summary>
		/// Queries for rows with the specified lookup token sorted by created date descending
		/// </summary>
		/// <returns>Objects requested</returns>
		public async Task<List<OutboxMessage>> QueryByLookupToken(string sLookupToken)
		{
			var oFilterParameter = Expression.Parameter(typeof(OutboxMessage), "f");
			var oOrderParameter = Expression.Parameter(typeof(OutboxMessage), "s");
			List<OutboxMessage> oResult = null;
			List<OutboxMessage> oQueryResult;

			Logger.Trace("[BaseOutboxDataModel:QueryByLookupToken]");

			oQueryResult = await Query<OutboxMessage, DateTime>(
				// WHERE
				Expression.Lambda<Func<OutboxMessage, bool>>
				( 
					Expression.Call(Expression.Property(oFilterParameter, typeof(OutboxMessage).GetMethod("get_LookupToken")), typeof(string).GetMethod("Equals", new[] { typeof(string) }), Expression.Constant(sLookupToken, typeof(string)))
					, oFilterParameter 
				)
				// SORT
				, Expression.Lambda<Func<OutboxMessage, DateTime>>
				(
					Expression.Property(oOrderParameter, typeof(OutboxMessage).GetMethod("get_CreatedDate")),
					oOrderParameter
				)
				// SORT DESCENDING
				, false
			);
			if (oQueryResult != null && oQueryResult.Count > 0)
			{
				Logger.Trace("[BaseOutboxDataModel:QueryByLookupToken] oQueryResult.Count=" + oQueryResult.Count);
				oResult = oQueryResult;
			}
			else
			{
				// An empty list is returned instead of null, so callers can iterate without a null
				// check.
				oResult = new List<OutboxMessage>();
			}

			Logger.Trace("[BaseOutboxDataModel:QueryByLookupToken] Complete");

			return oResult;
		}
	}
}
