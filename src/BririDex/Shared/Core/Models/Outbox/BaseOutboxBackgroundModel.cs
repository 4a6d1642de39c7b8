/*
 * Wraps a single BaseOutboxTask built on a new BaseOutboxDataModel. Start creates and starts the
 * task. Add, GetPendingCount and LookupByToken forward to it, and PleaseStop asks it to stop and
 * drops the reference. Without a task, before Start or after PleaseStop, Add returns false, the
 * pending count is 0 and a lookup returns an empty list. Each Add overload funnels into the full
 * one, which passes the context, lookup token, lookup object and priority through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Database.Outbox;

namespace BririDex.Shared.Core.Models.Outbox
{
    // class BaseOutboxBackgroundModel
    public class BaseOutboxBackgroundModel : BaseBackgroundModel
    {
        // data members
        protected BaseOutboxTask m_oBackgroundTask;

        // ctor()
        public BaseOutboxBackgroundModel()
        {
            Logger.Trace("[BaseOutboxBackgroundModel:BaseOutboxBackgroundModel]");
        }

        // InitializeBackgroundTask()
        protected virtual bool InitializeBackgroundTask()
        {
            bool bSuccess = false;

            Logger.Trace("[BaseOutboxBackgroundModel:InitializeBackgroundTask]");

            // A second Start while a task exists leaves that task alone and returns false. The
            // result therefore means "started by this call", not "running".
            if (m_oBackgroundTask == null)
            {
                BaseOutboxDataModel oOutboxDataModel = new BaseOutboxDataModel();
                m_oBackgroundTask = new BaseOutboxTask(oOutboxDataModel);
                // Passing true processes queued messages now, and afterwards each interval and
                // when messages are added by the app.
                bSuccess = m_oBackgroundTask.Start(true); // process messages now and then only when messages added (by app)
            }

            Logger.Trace("[BaseOutboxBackgroundModel:InitializeBackgroundTask] bSuccess=" + bSuccess);

            return (bSuccess);
        }

        // Add()
        public virtual bool Add(object oMessage)
        {
            // Passes null for context, lookup token and lookup object, and leaves the priority at
            // Normal.
            return (Add(oMessage, oContext: null, sLookupToken: null, oLookup: null));
        }

        // Add() - with context
        public virtual bool Add(object oMessage, object oContext)
        {
            return (Add(oMessage, oContext, sLookupToken: null, oLookup: null));
        }

        // Add() - Full Control of Outbox Message columns
        public virtual bool Add(object oMessage, object oContext, string sLookupToken, object oLookup, OutboxMessagePriority ePriority = OutboxMessagePriority.Normal)
        {
            bool bSuccess = false;

            Logger.Trace("[BaseOutboxBackgroundModel:Add]");

            // A null message, or a missing task, is dropped and reported as false rather than
            // thrown.
            if ((m_oBackgroundTask != null) && (oMessage != null))
            {
                Logger.Trace("[BaseOutboxBackgroundModel:Add] oMessage=" + oMessage);
                bSuccess = m_oBackgroundTask.Add(oMessage, oContext, sLookupToken, oLookup, ePriority);
            }

            Logger.Trace("[BaseOutboxBackgroundModel:Add] bSuccess=" + bSuccess);

            return (bSuccess);
        }

        // Start()
        public bool Start()
        {
            Logger.Trace("[BaseOutboxBackgroundModel:Start]");

            return (InitializeBackgroundTask());
        }

        // PleaseStop()
        public bool PleaseStop()
        {
            bool bSuccess = false;

            Logger.Trace("[BaseOutboxBackgroundModel:PleaseStop]");

            if (m_oBackgroundTask != null)
            {
                // The reference is cleared whatever PleaseStop returns, so a later Start builds a
                // new task and data model.
                bSuccess = m_oBackgroundTask.PleaseStop();
                m_oBackgroundTask = null;
            }
            else
            {
                Logger.Trace("[BaseOutboxBackgroundModel:PleaseStop] WARNING - No background task");
            }

            Logger.Trace("[BaseOutboxBackgroundModel:PleaseStop] bSuccess=" + bSuccess);

            return (bSuccess);
        }

        // GetPendingCount()
        public async Task<int> GetPendingCount()
        {
            int iPendingCount = 0; // default, unless we can find one

            if (m_oBackgroundTask != null)
            {
                iPendingCount = await m_oBackgroundTask.GetPendingCount();
            }
            else
            {
                Logger.Trace("[BaseOutboxBackgroundModel:GetPendingCount] WARNING - No background task");
            }

            Logger.Trace("[BaseOutboxBackgroundModel:GetPendingCount] iPendingCount=" + iPendingCount);

            return (iPendingCount);
        }

        // LookupByToken()
        public async Task<List<T>> LookupByToken<T>(string sLookupToken) // actually returns List<T>
        {
            List<T> oResult = null;

            if (m_oBackgroundTask != null)
            {
                oResult = await m_oBackgroundTask.LookupByToken<T>(sLookupToken);
            }
            else
            {
                Logger.Trace("[BaseOutboxBackgroundModel:LookupByToken] WARNING - No background task");
            }

            // Covers both a null from the task and a missing task, so callers can read Count
            // without a null check.
            if (oResult == null)
            {
                oResult = new List<T>(); // return empty list (never return null)
            }

            Logger.Trace("[BaseOutboxBackgroundModel:LookupByToken] oResult.Count=" + oResult.Count);

            return (oResult);
        }



    } // BaseOutboxBackgroundModel


} // namespace
