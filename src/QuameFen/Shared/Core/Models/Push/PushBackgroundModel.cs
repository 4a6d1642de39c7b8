/*
 * Starts and stops a push channel in step with the user session: a Login session event opens a
 * SignalR connection and a message-processing background task, and a Logout event tears both down.
 * Each start first stops any existing connection or task, so repeated logins replace them rather
 * than stacking new ones. Incoming SignalR messages arrive at MessageReceivedHandler through the
 * manager's callback. Patrol and violation updates are queued on a newly created model, and every
 * other message type is passed to the background task.
 */
#region

using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Communication.SignalR;
using QuameFen.Shared.Core.Communication.SignalR.Messages;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.Messenger;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Messenger;
using BririDex.Shared.Core.Utilities;

#endregion

namespace QuameFen.Shared.Core.Models.Push
{
	public class PushBackgroundModel: RangerBackgroundModel
	{
		public PushBackgroundModel ()
		{
			Logger.Trace ("[PushBackgroundModel:PushBackgroundModel]");
		}


		/// <summary>
		/// The live SignalR connection, or null while push is stopped. It is replaced on every
		/// start and cleared on every stop.
		/// </summary>
		protected RangerSignalRManager RangerSignalRManager {
			get;
			set;
		}

		/// <summary>
		/// Receives the message types the handler does not route itself. It is null while stopped,
		/// which the handler's default branch checks for.
		/// </summary>
		protected MessageProcessorBackgroundTask MessageProcessorBackgroundTask {
			get;
			set;
		}

		/// <summary>
		/// The filter predicates give each session event its own handler, so Login restarts push
		/// and Logout stops it. The method reports true whatever happens in those handlers.
		/// </summary>
		protected override bool SubscribeToMessengerEvents ()
		{
			var bSuccess = false;

			BaseMessage.Subscribe<SessionEventMessage> (async oMessage => {
				Logger.Trace ("[PushBackgroundModel:SubscribeToMessengerEvents] Session Login Received!");

				await StartPush ();
			}, d => d.SessionEvent == SessionEvent.Login);

			BaseMessage.Subscribe<SessionEventMessage> (async oMessage => {
				Logger.Trace ("[PushBackgroundModel:SubscribeToMessengerEvents] Session Logout Received!");

				await StopPush ();
			}, f => f.SessionEvent == SessionEvent.Logout);

			bSuccess = true;

			Logger.Trace ("[PushBackgroundModel:SubscribeToMessengerEvents] bSuccess=" + bSuccess);

			return bSuccess;
		}


		/// <summary>
		/// SignalR connects before the new processor task is assigned. A message of an unrouted
		/// type that arrives in between is not forwarded and yields false. The result reflects only
		/// the SignalR step, which always returns true.
		/// </summary>
		public async Task<bool> StartPush ()
		{
			var bSuccess = false;

			Logger.Trace ("[PushBackgroundModel:StartPush]");

			bSuccess = await StartSignalR ();

			await StartMessageProcessorBackgroundTask ();

			return bSuccess;
		}

		/// <summary>
		/// Stopping first detaches and disconnects any earlier manager, so a second Login does not
		/// leave two connections invoking the handler. A fresh manager is built each time, and the
		/// result of Connect is not checked.
		/// </summary>
		protected async Task<bool> StartSignalR ()
		{
			Logger.Trace ("[PushBackgroundModel:StartSignalR]");
			Logger.Trace ("[PushBackgroundModel:StartSignalR] Disconnecting...");

			await StopSignalR ();

			Logger.Trace ("[PushBackgroundModel:StartSignalR] Disconnected");


			Logger.Trace ("[PushBackgroundModel:StartSignalR] Connecting...");

			this.RangerSignalRManager = new RangerSignalRManager ();

			this.RangerSignalRManager.MessageReceivedCallback = MessageReceivedHandler;

			this.RangerSignalRManager.Connect ();

			Logger.Trace ("[PushBackgroundModel:StartSignalR] Connected");

			return true;
		}

		/// <summary>
		/// Uses the same stop-then-create pattern as StartSignalR, so at most one task is held in
		/// the property.
		/// </summary>
		protected async Task<bool> StartMessageProcessorBackgroundTask ()
		{
			Logger.Trace ("[PushBackgroundModel:StartMessageProcessorBackgroundTask]");

			await StopMessageProcessorBackgroundTask ();

			this.MessageProcessorBackgroundTask = new MessageProcessorBackgroundTask ();
			this.MessageProcessorBackgroundTask.Start (true);

			return true;
		}

		/// <summary>
		/// Tears down in the same order as StartPush. The result is that of StopSignalR, which is
		/// always true.
		/// </summary>
		public async Task<bool> StopPush ()
		{
			Logger.Trace ("[PushBackgroundModel:StopPush]");

			var bResult = await StopSignalR ();

			await StopMessageProcessorBackgroundTask ();

			return bResult;
		}

		protected async Task<bool> StopSignalR ()
		{
			Logger.Trace ("[PushBackgroundModel:StartSignalR]");

			if (this.RangerSignalRManager != null) {
				Logger.Trace ("[PushBackgroundModel:StopSignalR] Stop Now");

				// The callback is detached before Disconnect, so this model's handler is unhooked
				// before the connection goes down.
				this.RangerSignalRManager.MessageReceivedCallback = null;
				this.RangerSignalRManager.Disconnect ();
				this.RangerSignalRManager = null;
			}

			return true;
		}

		public async Task<bool> StopMessageProcessorBackgroundTask ()
		{
			Logger.Trace ("[PushBackgroundModel:StopMessageProcessorBackgroundTask]");

			if (this.MessageProcessorBackgroundTask != null) {
				Logger.Trace ("[PushBackgroundModel:StopMessageProcessorBackgroundTask] Stop Now");

				this.MessageProcessorBackgroundTask.PleaseStop ();
				// With the property cleared, the handler's default branch stops forwarding
				// messages to this task.
				this.MessageProcessorBackgroundTask = null;
			}

			return true;
		}

		/// <summary>
		/// For the four patrol and violation types, the first parameter is parsed as a long ID and
		/// queued on a new model. The result is false for a null message, an ID that does not
		/// parse, or an unrouted type when no task is running.
		/// </summary>
		public async Task<bool> MessageReceivedHandler (SignalRMessage oMessage)
		{
			var bSuccess = false;

			Logger.Trace ("[PushBackgroundModel:MessageReceivedHandler]");
			Logger.Trace ("[PushBackgroundModel:MessageReceivedHandler] oMessage=" + StringUtilities.GetProperties (oMessage));

			if (oMessage != null) {
				switch (oMessage.MessageType) {
				case SignalRMessageType.PrivatePropertySpotterJobAssigned:
					Logger.Trace ("[PushBackgroundModel:MessageReceivedHandler] Spotter Job Assigned");

					long lPatrolJobID;

					// For example, "1234" queues patrol job 1234. A value such as "abc" fails
					// TryParse, nothing is queued, and bSuccess stays false.
					if (long.TryParse (oMessage.MessageParameters [0], out lPatrolJobID)) {
						Logger.Trace ("[PushBackgroundModel:MessageReceivedHandler] lPatrolJobID=" + lPatrolJobID);

						// A new model is created for each message, so no model state is shared
						// between calls.
						var oPatrolModel = new PatrolModel ();

						bSuccess = await oPatrolModel.EnqueuePatrolAssigned (lPatrolJobID);
					}

					break;
				case SignalRMessageType.PrivatePropertySpotterJobUnassigned:
					Logger.Trace ("[PushBackgroundModel:MessageReceivedHandler] Spotter Job Unassigned");

					long lUnassignedPatrolID;

					if (long.TryParse (oMessage.MessageParameters [0], out lUnassignedPatrolID)) {
						Logger.Trace ("[PushBackgroundModel:MessageReceivedHandler] lPatrolJobID=" + lUnassignedPatrolID);

						var oUnassignedPatrolModel = new PatrolModel ();

						bSuccess = await oUnassignedPatrolModel.EnqueuePatrolUnassigned (lUnassignedPatrolID);
					}

					break;
				case SignalRMessageType.PrivatePropertySpotterJobUpdated:
					Logger.Trace ("[PushBackgroundModel:MessageReceivedHandler] Spotter Job Updated");

					long lUpdatedPatrolID;

					if (long.TryParse (oMessage.MessageParameters [0], out lUpdatedPatrolID)) {
						Logger.Trace ("[PushBackgroundModel:MessageReceivedHandler] lPatrolJobID=" + lUpdatedPatrolID);

						var oUpdatedPatrolModel = new PatrolModel ();

						bSuccess = await oUpdatedPatrolModel.EnqueuePatrolUpdated (lUpdatedPatrolID);
					}

					break;
				case SignalRMessageType.PrivatePropertyViolationUpdated:
					Logger.Trace ("[PushBackgroundModel:MessageReceivedHandler] Violation Updated");

					long lViolationID;

					if (long.TryParse (oMessage.MessageParameters [0], out lViolationID)) {
						Logger.Trace ("[PushBackgroundModel:MessageReceivedHandler] lViolationID=" + lViolationID);

						var oViolationModel = new ViolationModel ();

						bSuccess = await oViolationModel.EnqueueViolationUpdated (lViolationID);
					}

					break;
				default:
					Logger.Trace ("[PushBackgroundModel:MessageReceivedHandler] DEFAULT handler");

					// When no task is running, the message is dropped and the handler returns
					// false.
					if (this.MessageProcessorBackgroundTask != null) {
						this.MessageProcessorBackgroundTask.ProcessMessage (oMessage);

						bSuccess = true;
					}

					break;
				}
			}

			Logger.Trace ("[PushBackgroundModel:MessageReceivedHandler] bSuccess=" + bSuccess);

			return bSuccess;
		}
	}
}
