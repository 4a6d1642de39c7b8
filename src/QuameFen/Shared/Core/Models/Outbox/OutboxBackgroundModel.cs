/*
 * Ties the outbox background worker's lifetime to session events: a login message calls Start and
 * a logout message calls PleaseStop, both inherited from BaseOutboxBackgroundModel.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Messenger;
using System;
using BririDex.Shared.Core.Messenger;

namespace QuameFen.Shared.Core.Models.Outbox
{
    public class OutboxBackgroundModel : BaseOutboxBackgroundModel
    {
        public OutboxBackgroundModel() : base()
        {
            Logger.Trace("[OutboxBackgroundModel:OutboxBackgroundModel]");
        }

        /// <summary>
        /// Registers two filtered subscriptions on the same message type, and the predicate given
        /// as the second argument picks which handler runs. Returns true once both are registered.
        /// </summary>
        protected override bool SubscribeToMessengerEvents()
        {
            bool bSuccess = false;

            BaseMessage.Subscribe<SessionEventMessage>(async (d) =>
            {
                Logger.Trace("[OutboxBackgroundModel:SubscribeToMessengerEvents] Session Login Received!");
                // Every login message calls Start, and repeated logins are not filtered out here.
                Start();
            }, f => f.SessionEvent == SessionEvent.Login);

            BaseMessage.Subscribe<SessionEventMessage>(async (d) =>
            {
                Logger.Trace("[OutboxBackgroundModel:SubscribeToMessengerEvents] Session Logout Received!");
                PleaseStop();
            }, f => f.SessionEvent == SessionEvent.Logout);

            bSuccess = true;
            Logger.Trace("[OutboxBackgroundModel:SubscribeToMessengerEvents] bSuccess=" + bSuccess);
            return bSuccess;
        }
    }
}
