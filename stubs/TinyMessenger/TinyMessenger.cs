// Stand-in for the TinyMessenger hub (not served by any registry here): only the members the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TinyMessenger
{
    public interface ITinyMessage
    {
        object Sender { get; }
    }

    public sealed class TinyMessageSubscriptionToken
    {
        internal TinyMessageSubscriptionToken(Type oMessageType)
        {
            MessageType = oMessageType;
        }

        internal Type MessageType { get; private set; }
    }

    public interface ITinyMessengerHub
    {
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter) where TMessage : class, ITinyMessage;

        void Unsubscribe(TinyMessageSubscriptionToken subscriptionToken);

        void Publish<TMessage>(TMessage message) where TMessage : class, ITinyMessage;

        Task PublishAsync<TMessage>(TMessage message) where TMessage : class, ITinyMessage;
    }

    /// <summary>
    /// Delivers each published message to every subscription of its type (or a base type) whose
    /// filter accepts it, in the order of subscription. A failing subscriber doesn't stop the others.
    /// </summary>
    public sealed class TinyMessengerHub : ITinyMessengerHub
    {
        private readonly object m_oPadlock = new object();
        private readonly List<Subscription> m_oSubscriptions = new List<Subscription>();

        private sealed class Subscription
        {
            public TinyMessageSubscriptionToken Token;
            public Func<ITinyMessage, bool> Filter;
            public Action<ITinyMessage> Deliver;
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter) where TMessage : class, ITinyMessage
        {
            var oToken = new TinyMessageSubscriptionToken(typeof(TMessage));
            lock (m_oPadlock)
            {
                // Holds the delivery action and filter as strong references and treats a null
                // filter as accepting every message; TinyMessenger's default subscription holds
                // weak references and rejects a null filter with an ArgumentNullException.
                m_oSubscriptions.Add(new Subscription
                {
                    Token = oToken,
                    Filter = m => m is TMessage && (messageFilter == null || messageFilter((TMessage)m)),
                    Deliver = m => deliveryAction((TMessage)m)
                });
            }
            return oToken;
        }

        public void Unsubscribe(TinyMessageSubscriptionToken subscriptionToken)
        {
            lock (m_oPadlock)
            {
                m_oSubscriptions.RemoveAll(s => s.Token == subscriptionToken);
            }
        }

        public void Publish<TMessage>(TMessage message) where TMessage : class, ITinyMessage
        {
            List<Subscription> oTargets;
            lock (m_oPadlock)
            {
                oTargets = m_oSubscriptions.Where(s => s.Filter(message)).ToList();
            }

            foreach (Subscription oSubscription in oTargets)
            {
                try
                {
                    oSubscription.Deliver(message);
                }
                catch (Exception)
                {
                    // A subscriber's failure is its own; the others still get the message.
                }
            }
        }

        public Task PublishAsync<TMessage>(TMessage message) where TMessage : class, ITinyMessage
        {
            return Task.Run(() => Publish(message));
        }
    }
}
