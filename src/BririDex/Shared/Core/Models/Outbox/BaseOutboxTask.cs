/*
 * Runs an outbox as a background task: callers queue messages that are later stored and then sent
 * through handlers chosen by message type name. Add wraps its arguments in a NewOutboxMessage and
 * hands it to the base task with Tickle. PerformTask, the override that receives those items,
 * writes each one to the data model and, once the base reports its queue empty, drains the stored
 * outbox in peek, send, then dequeue order. Handlers are IOutboxSender registrations in the
 * current TinyIoC container, named by MessageTypeName. Start must be used to run the task, since
 * it sets the delay interval before starting the base loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json;

using TinyIoC;

using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Threading;
using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Core.Models.Outbox
{
    public class BaseOutboxTask : BaseBackgroundTask<BaseOutboxTask.NewOutboxMessage>
    {
        /// <summary>
        /// 90 * 1000 = 90000, the value Start assigns to DelayInterval.
        /// </summary>
        protected const int OUTBOX_DELAY = 90 * 1000;
		
        protected BaseOutboxDataModel m_oOutboxDataModel;



        public BaseOutboxTask(BaseOutboxDataModel oDataModel)
            : base("Outbox")
        {
            Logger.Trace("[BaseOutboxTask:BaseOutboxTask]");

            m_oOutboxDataModel = oDataModel;
        }


        public bool Start(bool bImmediateDelayExpiration = true)
        {
            Logger.Trace("[BaseOutboxTask:Start]");

            // Set before base.Start so the base loop runs with this interval.
            DelayInterval = OUTBOX_DELAY;

            return (base.Start(bImmediateDelayExpiration));
        }

        public bool PleaseStop()
        {
            Logger.Trace("[BaseOutboxTask:PleaseStop]");

            return (base.PleaseStop());
        }

        /// <summary>
        /// Both shorter overloads pass null for every argument they lack and end in the
        /// five-argument Add.
        /// </summary>
        public bool Add(object oMessage, OutboxMessagePriority ePriority = OutboxMessagePriority.Normal)
        {
            return (Add(oMessage, null, ePriority));
        }

        public bool Add(object oMessage, object oContext, OutboxMessagePriority ePriority = OutboxMessagePriority.Normal)
        {
            return (Add(oMessage, oContext, null, null, ePriority));
        }

        /// <summary>
        /// Nothing reaches the database here; the message is only queued in memory, and the result
        /// is whatever Tickle returns.
        /// </summary>
        public bool Add(object oMessage, object oContext, string sLookupToken, object oLookup, OutboxMessagePriority ePriority = OutboxMessagePriority.Normal)
        {
            Logger.Trace("[BaseOutboxTask:Add]");

            NewOutboxMessage oNewOutboxMessage = new NewOutboxMessage()
            {
                 Message = oMessage,
                 Context = oContext,
                 LookupToken = sLookupToken,
                 Lookup = oLookup,
                 Priority = ePriority,
            };

            return (Tickle(oNewOutboxMessage));
        }

        /// <summary>
        /// Returns false for a null row, a type name with no resolvable handler, a handler that
        /// throws, or a handler that reports failure.
        /// </summary>
        protected virtual async Task<bool> SendMessage(OutboxMessage oOutboxMessage)
        {
            bool bSuccess = false;

            Logger.Trace("[BaseOutboxTask:SendMessage]");
            
            if (oOutboxMessage != null)
            {
                Logger.Trace("[BaseOutboxTask:SendMessage] oOutboxMessage=" + oOutboxMessage);
                Logger.Trace("[BaseOutboxTask:SendMessage] oOutboxMessage.MessageType=" + oOutboxMessage.MessageTypeName);

                IOutboxSender oSender = null;

                try
                {
					// A failed resolution is logged and swallowed, leaving oSender null so the
					// message is treated as a failed send.
					oSender = TinyIoCContainer.Current.Resolve<IOutboxSender>(oOutboxMessage.MessageTypeName);
                }
                catch (Exception e)
                {
                    Logger.Trace("[BaseOutboxTask:SendMessage] EXCEPTION E=" + e);
                }

                if (oSender != null)
                {
                    try
                    {
                        Logger.Trace("[BaseOutboxTask:SendMessage] Send message...");
                        {
                            // The handler gets its own copy, so changes it makes do not touch the
                            // instance later passed to Dequeue or SendFailed.
                            bSuccess = (await oSender.SendMessage(new OutboxMessage(oOutboxMessage)));
                        }
                        Logger.Trace("[BaseOutboxTask:SendMessage] Message sent...");
                    }
                    catch (Exception e)
                    {
                        Logger.Trace("[BaseOutboxTask:SendMessage] EXCEPTION E=" + e);
                    }
                }
                else
                {
                    Logger.Trace("[BaseOutboxTask:SendMessage] WARNING - NO HANDLER FOR MESSAGE TYPE " + oOutboxMessage.MessageTypeName);
                }
            }

            Logger.Trace("[BaseOutboxTask:SendMessage] bSuccess="+ bSuccess);
            return (bSuccess);
        }
		
		/// <summary>
		/// Peek returns the next stored message without removing it; the loop ends when Peek
		/// returns null, a send fails, or a dequeue fails. With three stored messages and the
		/// second failing, the first is sent and dequeued, the second is sent, fails and is passed
		/// to SendFailed, and the run returns 1, leaving the rest for a later run.
		/// </summary>
		protected virtual async Task<int> SendMessages()
        {
            int iNumSent = 0;
			
			if (m_oOutboxDataModel != null)
            {
                bool bSent = true;
				OutboxMessage oOutboxMessage = null;
                while (bSent && (oOutboxMessage = await m_oOutboxDataModel.Peek()) != null)
                {
                    Logger.Trace("[BaseOutboxTask:SendMessages] Send");
                    bSent = await SendMessage(oOutboxMessage);
                    Logger.Trace("[BaseOutboxTask:SendMessages] bSent=" + bSent);

                    if (bSent)
                    {
                        // Removed only after a successful send; a failed dequeue ends this run,
                        // so the message may be sent again on a later run.
                        bool bDequeue = await m_oOutboxDataModel.Dequeue(oOutboxMessage);
                        Logger.Trace("[BaseOutboxTask:SendMessages] bDequeue=" + bDequeue);
                        bSent = bDequeue;

                        // Counted even when the dequeue failed, because the send itself succeeded.
                        iNumSent += 1;
                    }
                    else
                    {
                        // bSent stays false, so the loop ends after recording the failure.
                        bool bSendFailed = await m_oOutboxDataModel.SendFailed(oOutboxMessage);
                        Logger.Trace("[BaseOutboxTask:SendMessages] bSendFailed=" + bSendFailed);
                    }
				}
			}
			
			Logger.Trace("[BaseOutboxTask:SendMessages] iNumSent=" + iNumSent);
			return (iNumSent);
		}

        /// <summary>
        /// A null item skips insertion and only drains. Draining waits until bQueueEmpty, so a
        /// burst of Add calls is stored in full before one send pass. Any exception is logged and
        /// swallowed, and the method returns bSuccess, which stays false.
        /// </summary>
        protected override async Task<bool> PerformTask(NewOutboxMessage oNewMessage, bool bQueueEmpty)
        {
            bool bSuccess = false;

            Logger.Trace("[BaseOutboxTask:PerformTask] bQueueEmpty=" + bQueueEmpty);

            Logger.Trace("[BaseOutboxTask:PerformTask] Begin = = = = = = = = = = = = = = = = = = = = = = = = = =");
            try
            {
                Logger.Trace("[BaseOutboxTask:PerformTask] oParameter=" + StringUtilities.ForceString(oNewMessage));

                if (m_oOutboxDataModel != null)
                {
                    if (oNewMessage != null)
                    {
                        Logger.Trace("[BaseOutboxTask:PerformTask] Inserting...");
                        bool bInserted = await m_oOutboxDataModel.Enqueue(oNewMessage.Message, oNewMessage.Context, oNewMessage.Priority, oNewMessage.LookupToken, oNewMessage.Lookup);
                        Logger.Trace("[BaseOutboxTask:PerformTask] ...Inserted.  bInserted=" + bInserted);
                    }

                    if (bQueueEmpty)
                    {
                        int iNumSent = await SendMessages();
                        Logger.Trace("[BaseOutboxTask:PerformTask] iNumSent=" + iNumSent);
                    }
                    else
                    {
                        Logger.Trace("[BaseOutboxTask:PerformTask] SKIP SendMessages");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[BaseOutboxTask:PerformTask] EXCEPTION E=" + e);
            }
            Logger.Trace("[BaseOutboxTask:PerformTask] End = = = = = = = = = = = = = = = = = = = = = = = = = = =");

            Logger.Trace("[BaseOutboxTask:PerformTask] bSuccess=" + bSuccess);
            return (bSuccess);
        }

        /// <summary>
        /// Returns 0 if there is no data model or the query throws.
        /// </summary>
        public async Task<int> GetPendingCount()
        {
            int iPendingCount = 0;

            if (m_oOutboxDataModel != null)
            {
                try
                {
                    iPendingCount = await m_oOutboxDataModel.QueryPendingCount();
                }
                catch (Exception) 
                {
                }
            }

            Logger.Trace("[BaseOutboxTask:GetPendingCount] iPendingCount=" + iPendingCount);
            return (iPendingCount);
        }

        /// <summary>
        /// Deserializes each matching row's LookupJson into T. If the query or any deserialization
        /// throws, the rest is abandoned and the items already gathered are returned, possibly an
        /// empty list.
        /// </summary>
        public async Task<List<T>> LookupByToken<T>(string sLookupToken)
        {
            List<T> oResult = new List<T>();

            if (m_oOutboxDataModel != null)
            {
                try
                {
                    List<OutboxMessage> oOutboxMessages = await m_oOutboxDataModel.QueryByLookupToken(sLookupToken);
                    if (oOutboxMessages != null)
                    {
                        foreach (OutboxMessage oOutboxMessage in oOutboxMessages)
                        {
                            if (oOutboxMessage != null)
                            {
                                oResult.Add(JsonConvert.DeserializeObject<T>(oOutboxMessage.LookupJson));
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            Logger.Trace("[BaseOutboxTask:LookupByToken] oResult.Count=" + oResult.Count);
            return (oResult);
        }

        /// <summary>
        /// Holds the caller's objects as given until PerformTask passes them to Enqueue.
        /// </summary>
        public class NewOutboxMessage
        {
            public NewOutboxMessage()
            {
                
            }

            public object Message { get; set; }

            public object Context { get; set; }

            public string LookupToken { get; set; }

            public object Lookup { get; set; }

            public OutboxMessagePriority Priority { get; set; }


            public override string ToString()
            {
                return (StringUtilities.GetProperties(this));
            }
        }
    }
}
