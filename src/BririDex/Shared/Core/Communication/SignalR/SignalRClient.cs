/*
 * Wraps one SignalR hub connection and rebuilds it automatically after it closes. Connect first
 * tears down any leftover connection. InitializeConnection then builds the connection and hub
 * proxy, wires the connection events and lets ClientMethods register hub callbacks, and
 * StartConnection starts the connection synchronously. The Closed handler waits 15 seconds and
 * then calls AutoReconnect, which reconnects only while m_bAutoReconnect is set. The public
 * Disconnect clears that flag, while Reset and a slow-connection event tear down the connection
 * but leave the flag as it is. Incoming messages and state changes are forwarded to the
 * MessageReceived and StateChanged events, and Send invokes hub methods through the current proxy.
 */
using Microsoft.AspNet.SignalR.Client;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace BririDex.Shared.Core.Communication.SignalR
{
	public class SignalRClient
	{
        // MEMBER VARIABLES
        //
        protected HubConnection m_oConnection;
        /// <summary>
        /// Null whenever no connection is set up; Send and StartConnection treat a null proxy as
        /// not connected.
        /// </summary>
        protected IHubProxy m_oHubProxy;
        /// <summary>
        /// PauseThread checks this once per second, so a set flag ends a pending pause early.
        /// </summary>
        protected bool m_bPleaseStop;
        /// <summary>
        /// AutoReconnect reads this when a Closed handler finishes its delay; the public Disconnect
        /// clears it and Connect sets it again when it builds a new connection.
        /// </summary>
        protected bool m_bAutoReconnect = true;

        // CONSTRUCTOR
        //
        public SignalRClient() { Trace("[SignalRClient:SignalRClient]"); }

        /// <summary>
        /// Represents the SignalR host's Url.
        /// </summary>
        public string HostUrl { get; set; }

        /// <summary>
        /// Represents the SignalR host's hub name.
        /// </summary>
        public string HostHubName { get; set; }

        /// <summary>
        /// Represents the location to which logging statements should be written.
        /// </summary>
        public TextWriter TraceWriter { get; set; }

        /// <summary>
        /// Represents the SignalR client's methods that will be invoked by the host.
        /// </summary>
        public Action<IHubProxy> ClientMethods { get; set; }

        /// <summary>
        /// Occurs when the state of the Client's connection to the host has changed.
        /// </summary>
        public event Action<StateChange> StateChanged;

        /// <summary>
        /// Occurs when the host invokes a method on the Client.
        /// </summary>
        public event Action<string> MessageReceived;

        protected void OnStateChanged(StateChange oStateChange)
        {
            if(StateChanged != null)
            {
                Trace("[SignalRClient:OnStateChanged]");
                StateChanged(oStateChange);
            }
        }

        protected void OnMessageReceived(string sMessage)
        {
            if (MessageReceived != null)
            {
                Trace("[SignalRClient:OnMessageReceived]");
                MessageReceived(sMessage);
            }
        }


        /// <summary>
        /// Ends the connection for good: auto-reconnect is turned off, so a later Closed event will
        /// not rebuild it until Connect is called again.
        /// </summary>
        public void Disconnect()
        {
            Disconnect(true);
        }

        /// <summary>
        /// Tears the connection down but leaves auto-reconnect as it was, so if it is still on, the
        /// next Closed event rebuilds the connection after its 15-second delay.
        /// </summary>
        public void Reset()
        {
            Disconnect(false);
        }

        protected void Disconnect(bool bDisableAutoReconnect)
        {

            Trace("[SignalRClient:Disconnect] SignalR Disconnecting. bDisableAutoReconnect=" + bDisableAutoReconnect);
            
            // The flag is cleared before Stop so that any Closed handler that finishes after this
            // point already sees it off.
            if (bDisableAutoReconnect)
                m_bAutoReconnect = false;

            // If Stop or Dispose throws, the exception is discarded and the remaining teardown,
            // including nulling both fields, is skipped.
            try
            {
                if (m_oConnection != null)
                {
                    m_oConnection.Stop();

                    m_oConnection.Dispose();

                    m_oConnection = null;
                }
                if (m_oHubProxy != null)
                {
                    m_oHubProxy = null;
                }
            }
            catch (Exception oException)
            {
            }
            Trace("[SignalRClient:Disconnect] SignalR Disconnected");
        }

        protected void AddConnectionEventHandlers(HubConnection oConnection)
        {
            var sConnectionEventPrefix = ">>Con>> ";

            // Async handler: Task.Delay waits 15000 ms without blocking the thread that raised
            // Closed, and only then does AutoReconnect decide whether to rebuild.
            oConnection.Closed += async () =>
            {
                Trace("[SignalRClient:AddConnectionEventHandlers] " + sConnectionEventPrefix + "CLOSED");

                int iSleepInterval = 15000;

                Trace("[SignalRClient:AddConnectionEventHandlers] iSleepInterval=" + iSleepInterval + "   Sleeping...");
                await System.Threading.Tasks.Task.Delay(iSleepInterval);
                Trace("[SignalRClient:AddConnectionEventHandlers] ...Awake!");
                AutoReconnect();
            };

            oConnection.ConnectionSlow += () =>
            {
                Trace("[SignalRClient:AddConnectionEventHandlers] " + sConnectionEventPrefix + "ConnectionSlow");

                // A slow connection is torn down with auto-reconnect left on, so a fresh
                // connection is built only through the Closed path.
                Disconnect(false);
            };

            oConnection.Error += (exc) =>
            {
                // Only the first 250 characters are logged; Math.Min keeps Substring in range for
                // shorter text, e.g. a 90-character message is logged whole.
                Trace("[SignalRClient:AddConnectionEventHandlers] " + sConnectionEventPrefix + "EXEPTION!!  E=" + exc.ToString().Substring(0, Math.Min(exc.ToString().Length, 250)));
            };

            oConnection.Received += (obj) =>
            {
                Trace("[SignalRClient:AddConnectionEventHandlers] " + sConnectionEventPrefix + "RECEIVED  obj=" + obj.ToString());
                OnMessageReceived(obj);
            };

            oConnection.Reconnected += () =>
            {
                Trace("[SignalRClient:AddConnectionEventHandlers] " + sConnectionEventPrefix + "Reconnected");
            };

            oConnection.Reconnecting += () =>
            {
                Trace("[SignalRClient:AddConnectionEventHandlers] " + sConnectionEventPrefix + "Reconnecting");
            };

            oConnection.StateChanged += (obj) =>
            {
                Trace("[SignalRClient:AddConnectionEventHandlers] " + sConnectionEventPrefix + "STATE CHANGED  (" + obj.OldState + ") -> (" + obj.NewState + ")");
                OnStateChanged(obj);
            };
        }

        /// <summary>
        /// Builds the connection, proxy and handlers without starting anything; returns false if
        /// any step throws, leaving the fields with whatever was assigned before the exception.
        /// </summary>
        protected bool InitializeConnection(string sUrl, string sHub)
        {
            bool bResult = false;
            string sErrorMessage = string.Empty;

            try
            {
                // Create connection object
                m_oConnection = new HubConnection(sUrl);

                // Enable trace logging
                if(TraceWriter != null)
                {
                    // Library-level tracing goes to TraceWriter only when one is set; this class's
                    // own Trace calls write to the console either way.
                    m_oConnection.TraceLevel = TraceLevels.All;
                    m_oConnection.TraceWriter = TraceWriter;
                    Trace("[SignalRTest:InitializeConnection] ADVANCED TRACE ON!!!");
                }

                // Create/Get hub proxy object
                m_oHubProxy = m_oConnection.CreateHubProxy(sHub);

                // Add connection event handlers
                AddConnectionEventHandlers(m_oConnection);

                // Register our client host's methods to be invoked by the hub
                if (ClientMethods != null)
                {
                    // ClientMethods receives the new proxy so it can attach hub callbacks before
                    // StartConnection starts the connection; it runs again for every rebuilt
                    // connection, since each one gets a new proxy.
                    ClientMethods(m_oHubProxy);
                }

                // Assume success if we got here
                bResult = true;
            }
            catch (Exception oException)
            {
                sErrorMessage = oException.ToString().Substring(0, Math.Min(oException.ToString().Length, 250));
            }
            if (sErrorMessage.Length > 0)
            {
                Trace("[SignalRTest:InitializeConnection] SignalR Initialization Error (1) :" + sErrorMessage);
            }
            else
            {
                Trace("[SignalRTest:InitializeConnection] " + (bResult ? "Connection Initialized" : "Connection NOT Initialized"));
            }
            return bResult;
        }

        /// <summary>
        /// Waits in one-second steps on an event that is never signalled, so each WaitOne simply
        /// times out; e.g. 3 runs at most three waits, stopping early once m_bPleaseStop is set.
        /// Zero or negative returns at once.
        /// </summary>
        protected void PauseThread(int iSeconds)
        {
            if (iSeconds > 0)
            {
                // Sleep and check for abort every second
                // (don't just sleep, sleep/check/sleep/check...etc.)
                //
                Trace("[SignalRClient:PauseThread] Pause " + iSeconds + " seconds");

                for (int i = iSeconds; i > 0 && !m_bPleaseStop; i--)
                {
                    using (EventWaitHandle oWaiter = new ManualResetEvent(false))
                    {
                        oWaiter.WaitOne(TimeSpan.FromSeconds(1)); // one second
                    }
                }
            }
        }

        protected bool StartConnection(int iDelay)
        {
            bool bResult = false;

            if (m_oConnection != null && m_oHubProxy != null && iDelay > 0)
                PauseThread(iDelay);

            if (m_oConnection != null && m_oHubProxy != null)
            {
                // Wait blocks the calling thread until the start task ends; a failed start throws
                // here, wrapped in an AggregateException, and propagates to the caller, where
                // Connect catches it.
                m_oConnection.Start().Wait();

                // Assume success if we got here
                bResult = true;
            }

            Trace("[SignalRClient:AutoReconnect] " + (bResult ? "Connection Started" : "Connection NOT Started"));

            return bResult;
        }

        protected void AutoReconnect()
        {
            if (m_bAutoReconnect)
            {
                Trace("[SignalRClient:AutoReconnect] Automatic Reconnect");

                Connect();
            }
            else
                Trace("[SignalRClient:AutoReconnect] Skip Automatic Reconnect");
        }

        /// <summary>
        /// Stores the target so later automatic reconnects reuse the same URL and hub.
        /// </summary>
        public void Connect(string sUrl, string sHubName)
        {
            HostUrl = sUrl;
            HostHubName = sHubName;

            Connect();
        }

		/// <summary>
		/// When a connection exists and is not in the Disconnected state, only traces, so repeated
		/// calls while connecting or connected don't build a second connection.
		/// </summary>
		public void Connect()
        {
            bool bResult = false;
            string sErrorMessage = string.Empty;

            // Is there an existing connection?
            //
            if (m_oConnection != null
                && m_oConnection.State != ConnectionState.Disconnected)
            {
                Trace("[SignalRClient:Connect]");

                Trace("[SignalRClient:Connect] SignalR Already Connecting/Connected");

                Trace("[SignalRClient:Connect] Try Disconnect");
            }
            else
            {
                // Re-enabling here means a Connect after the public Disconnect restores automatic
                // reconnection.
                m_bAutoReconnect = true;

                Trace("[SignalRClient:Connect]");

                Trace("[SignalRClient:Connect] Connecting to '" + HostUrl
                            + "' on hub '" + HostHubName);

                // Is there an existing connection?
                //
                Disconnect(false);

                Trace("[SignalRClient:Connect] SignalR Connecting");

                try
                {
                    // Create new connection

                    if (InitializeConnection(HostUrl, HostHubName))
                    {
                        // Started with no delay; StartConnection blocks until the attempt
                        // finishes, and its outcome is only traced, not returned.
                        bResult = StartConnection(0);
                    }
                }
                catch (Exception oException)
                {
                    sErrorMessage = oException.ToString().Substring(0, Math.Min(oException.ToString().Length, 250));
                }
                if (sErrorMessage.Length > 0)
                {
                    Trace("[SignalRClient:Send] SignalR Connect Error (1) :" + sErrorMessage);
                }
                else
                {
                    Trace("[SignalRClient:Send] " + (bResult ? "SignalR Connected" : "SignalR failed to connect: " + sErrorMessage));
                }


            }
        }

        /// <summary>
        /// Returns false when there is no proxy (never connected or torn down) or the method name
        /// is null. The Task from Invoke is not awaited, so true means only that the call was
        /// issued without a synchronous exception.
        /// </summary>
        public bool Send(string sHostMethodName, params object[] args)
        {
            bool bResult = false;
            string sErrorMessage = null;

            Trace("[SignalRClient:Send]");

            Trace("[SignalRClient:Send] sHostMethodName=" + (sHostMethodName != null ? sHostMethodName : "NULL"));

            try
            {
                if (m_oHubProxy != null
                    && sHostMethodName != null)
                {
                    // Call host method
                    m_oHubProxy.Invoke(sHostMethodName, args);

                    // Assume success if we got here
                    bResult = true;
                }
            }
            catch (Exception oException)
            {
                sErrorMessage = oException.ToString().Substring(0, Math.Min(oException.ToString().Length, 250));
            }
            if (sErrorMessage != null && sErrorMessage.Length > 0)
            {
                Trace("[SignalRClient:Send] SignalR Send Error: " + sErrorMessage);
            }
            else if (!bResult)
            {
                Trace("[SignalRClient:Send] SignalR Send Unknown Error");
            }
            else
            {
                Trace("[SignalRClient:Send] Sent!");
            }

            return bResult;
        }

        /// <summary>
        /// Writes to the console regardless of TraceWriter.
        /// </summary>
        public void Trace(string sMessage)
        {
            Console.WriteLine(sMessage);
        }
    }
}
