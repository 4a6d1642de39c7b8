using System;
using System.IO;
using System.Threading;

namespace BririDex.Shared.Core.Communication.SignalR
{
	public class SignalRManager
	{
        // CONSTRUCTOR
        //
        public SignalRManager ()
		{
		}

        public string HostUrl { get; set; }

        public string HostHubName { get; set; }

        public TextWriter TraceWriter { get; set; }

        /// <summary>
        /// Replaced on every Connect. Connect and Disconnect capture the client when they queue work;
        /// the other queued work items read this property when they run, so they may act on a newer client.
        /// </summary>
        protected SignalRClient m_oSignalRClient { get; set; }


        protected virtual void RegisterClientMethods()
        {
            // Register our client host's methods to be invoked by the hub
        }

        protected virtual void RegisterEventHandlers()
        {
            // Register our client host's events to be invoked by the hub
        }


        /// <summary>
        /// Disconnects any previous client, including turning off its auto-reconnect, then sets up
        /// a new one and connects it on a pool thread. True only means the work was queued, not
        /// that a connection was made.
        /// </summary>
        public bool Connect()
        {
            bool bResult = false;

            // Create new client
            //

            try
            {
                if (m_oSignalRClient != null)
                {
                    m_oSignalRClient.Disconnect();
                    m_oSignalRClient = null;
                }

                m_oSignalRClient = new SignalRClient();

                m_oSignalRClient.HostUrl = HostUrl;
                m_oSignalRClient.HostHubName = HostHubName;
                m_oSignalRClient.TraceWriter = TraceWriter;

                // Register our client host's methods to be invoked by the hub
                RegisterClientMethods();

                // Register our client host's events to be invoked by the hub
                RegisterEventHandlers();

                SignalRClient oNewClient = m_oSignalRClient;
                System.Threading.ThreadPool.QueueUserWorkItem(cb => oNewClient.Connect());

                // Assume success if we got here
                bResult = true;
            }
            catch (Exception oException)
            {
            }

            return bResult;
        }

        /// <summary>
        /// Queues a permanent disconnect that turns off auto-reconnect. Returns false only when no
        /// client exists yet.
        /// </summary>
        public bool Disconnect()
        {
            bool bResult = false;

            try
            {
                if (m_oSignalRClient != null)
                {
                    SignalRClient oOldClient = m_oSignalRClient;
                    System.Threading.ThreadPool.QueueUserWorkItem(cb => oOldClient.Disconnect());

                    // Assume success if we got here
                    bResult = true;
                }
            }
            catch (Exception oException)
            {
            }

            return bResult;
        }

        /// <summary>
        /// Queues a disconnect that keeps auto-reconnect on, so the client reconnects after the
        /// delay that follows Closed.
        /// </summary>
        public bool Reset()
        {
            bool bResult = false;

            try
            {
                if (m_oSignalRClient != null)
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(cb => m_oSignalRClient.Reset());

                    // Assume success if we got here
                    bResult = true;
                }
            }
            catch (Exception oException)
            {
            }

            return bResult;
        }


        /// <summary>
        /// True means the call was queued; whether it was actually sent is only written to the
        /// trace.
        /// </summary>
        public bool Send(string sHostMethodName, params object[] args)
        {
            bool bResult = false;

            try
            {
                if (m_oSignalRClient != null)
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(cb => m_oSignalRClient.Send(sHostMethodName, args));

                    // Assume success if we got here
                    bResult = true;
                }
            }
            catch (Exception oException)
            {
            }

            return bResult;
        }
    }
}
