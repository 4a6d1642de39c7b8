/*
 * Connects to a SignalR hub, passes each incoming hub message through a duplicate filter to a
 * caller-supplied callback, and sends an acknowledgement back for messages the callback handled.
 * The constructor sets the host, hub name and trace output. RegisterClientMethods and
 * RegisterEventHandlers attach handlers to the inherited m_oSignalRClient. Three hub methods feed
 * ProcessIncomingMessage, and every transition to Connected triggers InvokeJoinSession, which
 * sends joinGroup with the configured SessionID. MessageReceivedCallback must be set before
 * messages arrive; otherwise no message counts as handled, none is acknowledged, and each id is
 * forgotten again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using QuameFen.Shared.Core.Communication.SignalR.Messages;
using Microsoft.AspNet.SignalR.Client;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Communication.SignalR;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Database;
using TinyIoC;
using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Settings;

namespace QuameFen.Shared.Core.Communication.SignalR
{
    /// <summary>
    /// Hub client specialised from the shared SignalRManager, which supplies m_oSignalRClient,
    /// HostUrl, HostHubName, TraceWriter and Send.
    /// </summary>
    public class RangerSignalRManager: BririDex.Shared.Core.Communication.SignalR.SignalRManager
    {
        //
        // Private properties
        //
        protected const string SIGNALR_HOST_URL = "http://test.signalhub.example/signalr/";
        /// <summary>
        /// One-entry list of special message ids, handed to both RangerSignalRDuplicateFilter and
        /// SignalRMessage.IsAcknowledgementRequired; how each treats it is decided in those types.
        /// </summary>
        protected const string SIGNALR_SPECIAL_MESSAGE_ID = "0";
        //
        // Public properties
        //


        public RangerSignalRManager()
        {
            Logger.Trace("[RangerSignalRManager:RangerSignalRManager]");

            // HostUrl takes whatever ApplyServerHost returns for the constant, not the constant
            // itself.
            HostUrl = new SettingsManager().ApplyServerHost(SIGNALR_HOST_URL);
            HostHubName = "privatePropertyHub";
            // Connection trace output from the base client is written to the console.
            TraceWriter = Console.Out;
        }

        /// <summary>
        /// Must return true only when the message was handled; true allows an acknowledgement,
        /// false makes the filter forget the id so a resend is processed again.
        /// </summary>
        public Func<SignalRMessage, Task<bool>> MessageReceivedCallback { get; set; }


        /// <summary>
        /// Shared path for all three data-bearing hub methods: parse, filter duplicates, hand to
        /// the callback, then either forget the id or acknowledge. A null message is dropped with
        /// no trace of its content and no acknowledgement.
        /// </summary>
        protected async Task ProcessIncomingMessage(string sMessage)
        {
            Logger.Trace("[RangerSignalRManager:ProcessIncomingMessage]");
            bool bProcessMessage = false;
            bool bMessageProcessed = false;
            
            // Hub handlers are async void; an exception here would end the process, so it is
            // logged and the message stays unacknowledged.
            try
            {
                if(sMessage != null)
                {
                    Logger.Trace("[RangerSignalRManager:ProcessIncomingMessage] sMessage=" + StringUtilities.ForceString(sMessage));

                    // If the raw string cannot be parsed into a message, the exception lands in
                    // the catch below and nothing is acknowledged.
                    SignalRMessage oMessage = new SignalRMessage(sMessage);
                    List<string> lstSpecialMessageIDs = new List<string>() { SIGNALR_SPECIAL_MESSAGE_ID };
                    // A new filter is built for every message, using the same special-id list
                    // later given to IsAcknowledgementRequired.
                    RangerSignalRDuplicateFilter oDuplicateFilter = new RangerSignalRDuplicateFilter(lstSpecialMessageIDs);

                    // A duplicate skips the callback, so bMessageProcessed stays false; the
                    // duplicate is then neither forgotten nor acknowledged.
                    bProcessMessage = !await oDuplicateFilter.IsDuplicateMessageID(oMessage);

                    if(bProcessMessage)
                    {
                        if(MessageReceivedCallback != null)
                        {
                            // If the callback throws, control jumps to the catch, so the forget
                            // step below is skipped as well as the acknowledgement.
                            bMessageProcessed = await MessageReceivedCallback(oMessage);                        
                            Logger.Trace("[RangerSignalRManager:ProcessIncomingMessage] bMessageProcessed=" + bMessageProcessed);
                        }
                    }
                    else
                    {
                        Logger.Trace("[RangerSignalRManager:ProcessIncomingMessage] Duplicate. Ignore this message.");
                    }

                    // The filter recorded the id when it was checked; a message that was not handled
                    // is forgotten again, so its resend is processed rather than dropped.
                    if(bProcessMessage && !bMessageProcessed)
                    {
                        await oDuplicateFilter.ForgetMessageID(oMessage.MessageID);
                    }

                    // Example: message id 42 arrives, the callback returns true and the message
                    // requires an ack, so ackByID 42 is sent; a second copy of 42 is reported as
                    // duplicate and produces no ack.
                    if(bMessageProcessed && oMessage.IsAcknowledgementRequired(lstSpecialMessageIDs))
                    {
                        // InvokeAcknowledgement catches its own exceptions and reports failure as
                        // false rather than throwing.
                        bool bAck = await InvokeAcknowledgement(oMessage);
                    }
                    else
                    {
                        Logger.Trace("[RangerSignalRManager:ProcessIncomingMessage] DO NOT ACK MESSAGE <<<< <<<< <<<< <<<< bMessageProcessed=" + bMessageProcessed);
                    }
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[RangerSignalRManager:ProcessIncomingMessage] EXCEPTION E=" + E);
            }
        }

        /// <summary>
        /// The lambda is stored on ClientMethods and runs only when the client invokes it with a
        /// hub proxy. Assigning with = replaces any earlier registration.
        /// </summary>
        protected override void RegisterClientMethods()
        {
            Logger.Trace("[RangerSignalRManager:RegisterClientMethods]");

            // Without a client nothing is registered and only the Complete trace is written.
            if(m_oSignalRClient != null)
            {
                m_oSignalRClient.ClientMethods = (oHubProxy) =>
                {
                    Logger.Trace("[RangerSignalRManager:RegisterClientMethods] Registering Now");

                    // Only the third argument carries the message; connection id and user name are
                    // just logged.
                    oHubProxy.On<string, string, string>("sendPrivateMessage", async (sConnectionId, sUserName, sMessage) =>
                    {
                        Logger.Trace("[RangerSignalRManager:RegisterClientMethods:sendPrivateMessage] Received!!!! <<<<<<<<<<<<<");
                        Logger.Trace("[RangerSignalRManager:RegisterClientMethods:sendPrivateMessage] sConnectionId=" + StringUtilities.ForceString(sConnectionId));
                        Logger.Trace("[RangerSignalRManager:RegisterClientMethods:sendPrivateMessage] sUserName=" + StringUtilities.ForceString(sUserName));
                        Logger.Trace("[RangerSignalRManager:RegisterClientMethods:sendPrivateMessage] sMessage=" + StringUtilities.ForceString(sMessage));
                        

                        await ProcessIncomingMessage(sMessage);
                    });

                    // The client id is only logged; the message follows the same path as a private
                    // message.
                    oHubProxy.On<string, string>("messageReceived", async (sClientId, sMessage) =>
                    {
                        Logger.Trace("[RangerSignalRManager:RegisterClientMethods:messageReceived] Received!!!! <<<<<<<<<<<<<");
                        Logger.Trace("[RangerSignalRManager:RegisterClientMethods:messageReceived] sClientId=" + StringUtilities.ForceString(sClientId));
                        Logger.Trace("[RangerSignalRManager:RegisterClientMethods:messageReceived] sMessage=" + StringUtilities.ForceString(sMessage));


                        await ProcessIncomingMessage(sMessage);
                    });

                    // Broadcasts get the same filtering and acknowledgement as direct messages.
                    oHubProxy.On<string, string>("broadcastMessage", async (sClientId, sMessage) =>
                    {
                        Logger.Trace("[RangerSignalRManager:RegisterClientMethods:broadcastMessage] Received!!!! <<<<<<<<<<<<<");
                        Logger.Trace("[RangerSignalRManager:RegisterClientMethods:broadcastMessage] sClientId=" + StringUtilities.ForceString(sClientId));
                        Logger.Trace("[RangerSignalRManager:RegisterClientMethods:broadcastMessage] sMessage=" + StringUtilities.ForceString(sMessage));


                        await ProcessIncomingMessage(sMessage);
                    });

                    // Connection notices are only logged and never reach ProcessIncomingMessage.
                    oHubProxy.On<string>("onConnected", async (sMessage) =>
                    {
                        Logger.Trace("[RangerSignalRManager:RegisterClientMethods:onConnected] Received!!!! <<<<<<<<<<<<<");
                        Logger.Trace("[RangerSignalRManager:RegisterClientMethods:onConnected] sMessage=" + StringUtilities.ForceString(sMessage));
                    });

                    oHubProxy.On<string>("onUserDisconnected", async (sMessage) =>
                    {
                        Logger.Trace("[RangerSignalRManager:RegisterClientMethods:onUserDisconnected] Received!!!! <<<<<<<<<<<<<");
                        Logger.Trace("[RangerSignalRManager:RegisterClientMethods:onUserDisconnected] sMessage=" + StringUtilities.ForceString(sMessage));
                    });
                };
            }

            Logger.Trace("[RangerSignalRManager:RegisterClientMethods] Complete");
        }

         

        /// <summary>
        /// Handlers are added with +=, so calling this more than once on the same client adds a
        /// second copy of each handler.
        /// </summary>
        protected override void RegisterEventHandlers()
        {
            Logger.Trace("[RangerSignalRManager:RegisterEventHandlers]");

            if (m_oSignalRClient != null)
            {
                m_oSignalRClient.StateChanged += oStateChange =>
                {
                    Logger.Trace("[RangerSignalRManager:RegisterEventHandlers:StateChanged] StateChange=" + oStateChange.OldState + "->" + oStateChange.NewState);

                    // Every move into Connected, including the one after a reconnect, queues a new
                    // join; other transitions are only logged.
                    if (oStateChange.NewState == ConnectionState.Connected)
                    {
                        Logger.Trace("[RangerSignalRManager:RegisterEventHandlers:StateChanged] InvokeJoinCompany");

                        // The join runs on a thread-pool thread instead of inside the state-change
                        // handler. The async callback cannot be awaited by the pool, which is why
                        // InvokeJoinSession catches and logs its own exceptions.
                        ThreadPool.QueueUserWorkItem(async cb =>
                        {
                            await InvokeJoinSession();
                        });
                    }
                };

                // Raw connection messages are only logged here; dispatch to the callback happens
                // through the hub proxy handlers.
                m_oSignalRClient.MessageReceived += oMessage =>
                    {
                        Logger.Trace("[RangerSignalRManager:RegisterEventHandlers:MessageReceived] oMessage=" + StringUtilities.ForceString(oMessage, "NULL!!"));
                    };
            }
        }



        /// <summary>
        /// Reads SessionID from the ConfigurationDataModel resolved from TinyIoC and sends
        /// joinGroup with an AS prefix, e.g. SessionID 1234 gives "AS1234". Returns true once Send
        /// returns without throwing, which does not confirm the server joined; returns false when
        /// there is no client or anything throws.
        /// </summary>
        public async Task<bool> InvokeJoinSession()
        {
            Logger.Trace("[RangerSignalRManager:InvokeJoinSession]");
            bool bSuccess = false;

            //
            // NOTES: some but not all callers handle the expectation of exceptions after invoke. so try to catch and log here.
            //
            try
            {
                //
                // Try to join session group, if connection established
                //
                if (m_oSignalRClient != null)
                {

                    ConfigurationDataModel oConfiguration = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                    long lSessionID = await oConfiguration.Get<long>("SessionID");
                    Logger.Trace("[RangerSignalRManager:InvokeJoinSession] lSessionID=" + lSessionID);

                    // ForceString turns the long into text before the prefix is added.
                    Send("joinGroup", "AS" + StringUtilities.ForceString(lSessionID));
                    bSuccess = true;
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[RangerSignalRManager:InvokeJoinSession] EXCEPTION E=" + E + "");
            }

            Logger.Trace("[RangerSignalRManager:InvokeJoinSession] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// The true flag makes any call a compile error, so InvokeJoinSession is the only usable
        /// way to join a group. It would send joinCompany with a CO prefix, e.g. CompanyID 7 gives
        /// "CO7".
        /// </summary>
        [Obsolete("InvokeJoinCompany is deprecated, please use InvokeJoinSession instead.", true)]
        public async Task<bool> InvokeJoinCompany()
        {
            Logger.Trace("[RangerSignalRManager:InvokeJoinCompany]");
            bool bSuccess = false;

            //
            // NOTES: some but not all callers handle the expectation of exceptions after invoke. so try to catch and log here.
            //
            try
            {
                //
                // Try to join company group, if connection established
                //
                if (m_oSignalRClient != null)
                {
                    ConfigurationDataModel oConfiguration = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                    long lCompanyID = await oConfiguration.Get<long>("CompanyID");
                    Logger.Trace("[RangerSignalRManager:InvokeJoinCompany] lCompanyID=" + lCompanyID);

                    Send("joinCompany", "CO" + StringUtilities.ForceString(lCompanyID));
                    bSuccess = true;
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[RangerSignalRManager:InvokeJoinCompany] EXCEPTION E=" + E + "");
            }

            Logger.Trace("[RangerSignalRManager:InvokeJoinCompany] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// Also rejected at compile time. It would send both group names in one joinTwoGroups call,
        /// company name first and session name second.
        /// </summary>
        [Obsolete("InvokeJoinTwoGroups is deprecated, please use InvokeJoinSession instead.", true)]
        public async Task<bool> InvokeJoinTwoGroups()
        {
            Logger.Trace("[RangerSignalRManager:InvokeJoinTwoGroups]");
            bool bSuccess = false;

            //
            // NOTES: some but not all callers handle the expectation of exceptions after invoke. so try to catch and log here.
            //
            try
            {
                //
                // Try to join company and session groups, if connection established
                //
                if (m_oSignalRClient != null)
                {
                    ConfigurationDataModel oConfiguration = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                    long lCompanyID = await oConfiguration.Get<long>("CompanyID");
                    long lSessionID = await oConfiguration.Get<long>("SessionID");

                    Logger.Trace("[RangerSignalRManager:InvokeJoinTwoGroups] lCompanyID=" + lCompanyID);
                    Logger.Trace("[RangerSignalRManager:InvokeJoinTwoGroups] lSessionID=" + lSessionID);

                    // The argument order, company then session, is fixed by this call.
                    Send("joinTwoGroups", "CO" + StringUtilities.ForceString(lCompanyID), "AS" + StringUtilities.ForceString(lSessionID));
                    bSuccess = true;
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[RangerSignalRManager:InvokeJoinTwoGroups] EXCEPTION E=" + E + "");
            }

            Logger.Trace("[RangerSignalRManager:InvokeJoinTwoGroups] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// Sends ackByID with the message id unless the message is itself of type Ack, so
        /// acknowledgements are never acknowledged. A null message or an Ack message still returns
        /// true when a client exists; false comes only from a missing client or an exception from
        /// Send.
        /// </summary>
        public async Task<bool> InvokeAcknowledgement(SignalRMessage oMessage)
        {
            Logger.Trace("[RangerSignalRManager:InvokeAcknowledgement]");
            bool bSuccess = false;

            try
            {
                if (m_oSignalRClient != null)
                {
                    if(oMessage != null)
                    {
                        Logger.Trace("[RangerSignalRManager:InvokeAcknowledgement] oMessage=" + oMessage);

                        if(oMessage.MessageType != SignalRMessageType.Ack)
                        {
                            Send("ackByID", oMessage.MessageID);
                        }
                        else
                        {
                            Logger.Trace("[RangerSignalRManager:InvokeAcknowledgement] Skip ACK");
                        }
                    }

                    // Success here means no exception was thrown, not that an ack was sent.
                    bSuccess = true;
                }
            }
            catch (Exception E)
            {
                Logger.Trace("[RangerSignalRManager:InvokeAcknowledgement] EXCEPTION E=" + E + "");
            }

            Logger.Trace("[RangerSignalRManager:InvokeAcknowledgement] bSuccess=" + bSuccess);

            return bSuccess;
        }



    }
}
