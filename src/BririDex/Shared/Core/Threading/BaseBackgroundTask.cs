/*
 * Runs a repeating worker on the thread pool that drains a queue of T parameters, hands each one
 * to PerformTask, then waits DelayInterval milliseconds before the next pass. Start launches the
 * loop once per run, guarded by m_oLock and m_bRunning. Tickle enqueues work and cancels the
 * current token so the wait ends early. PleaseStop sets a flag and cancels the token so the loop
 * exits after its current pass. When a wait runs to its end on its own, DelayParameter is
 * enqueued, so each timed pass has one item to process.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Collections.Generic;
using BririDex.Shared.Core.Diagnostics;

namespace BririDex.Shared.Core.Threading
{
    /// <summary>
    /// PerformTask and CheckTasks are virtual; the base PerformTask only logs and reports success.
    /// </summary>
    public class BaseBackgroundTask<T>
    {
        protected const int DEFAULT_DELAY = 120000; // 2 minutes
        /// <summary>
        /// Shared by callers and the loop: Tickle and PleaseStop cancel it, and CheckTokenSource
        /// replaces it once it has been cancelled.
        /// </summary>
        protected CancellationTokenSource m_oCancellationTokenSource = null;

        /// <summary>
        /// Set true only inside Start under m_oLock and set false only when the loop exits, so
        /// Start cannot launch a second loop while one is still finishing.
        /// </summary>
        protected bool m_bRunning = false;
        protected bool m_bPleaseStop = false;
        protected readonly object m_oLock = new object();

        /// <summary>
        /// Drained at Start and again on every CheckTasks pass.
        /// </summary>
        protected ConcurrentQueue<T> m_oTaskParameters = new ConcurrentQueue<T>();
        protected long m_lDelayInterval = DEFAULT_DELAY;
        /// <summary>
        /// Enqueued at an immediate start and after each wait that expires; it is default(T) unless
        /// set.
        /// </summary>
        protected T m_oDelayParameter = default(T);
        protected string m_sFriendlyName = "Unknown";

        public BaseBackgroundTask(string sFriendlyName)
        {
            if (sFriendlyName != null)
            {
                m_sFriendlyName = sFriendlyName;
            }
            Logger.Trace("[BaseBackgroundTask:BaseBackgroundTask:" + m_sFriendlyName + "]");
        }

        protected long DelayInterval
        {
            get { return m_lDelayInterval; }
            set
            {
                // Non-positive values are ignored, so setting 0 leaves the interval at its
                // previous value, e.g. 120000.
                if (value > 0)
                {
                    m_lDelayInterval = value;
                }
            }
        }

        protected T DelayParameter
        {
            get { return m_oDelayParameter; }
            set { m_oDelayParameter = value; }
        }

        /// <summary>
        /// Returns false while a loop is still running, including one that was asked to stop but
        /// has not yet finished its current pass.
        /// </summary>
        protected bool Start(bool bImmediateDelayExpiration = true)
        {
            bool bSuccess = false;

            Logger.Trace("[BaseBackgroundTask:Start:" + m_sFriendlyName + "]");

            lock (m_oLock)
            {
                if (!m_bRunning)
                {
                    Logger.Trace("[BaseBackgroundTask:Start:" + m_sFriendlyName + "] Starting...");

                    m_bRunning = true;
                    m_bPleaseStop = false;

                    // A fresh source is needed so that a token cancelled by an earlier PleaseStop
                    // does not end the first wait at once.
                    CheckTokenSource(true);

                    // Clear out the Queue...
                    T oParameter;
                    while (m_oTaskParameters.TryDequeue(out oParameter));

                    // With false, the first pass finds an empty queue, and work only begins after
                    // the first delay or a Tickle.
                    if (bImmediateDelayExpiration)
                    {
                        Logger.Trace("[BaseBackgroundTask:Start:" + m_sFriendlyName + "] Immediate Delay Expiration");
                        m_oTaskParameters.Enqueue(DelayParameter);
                    }

                    // The Task returned by the loop is not awaited, so Start returns as soon as
                    // the work item is queued.
                    ThreadPool.QueueUserWorkItem((o) =>
                    {
                        BackgroundAsync();
                    });

                    Logger.Trace("[BaseBackgroundTask:Start:" + m_sFriendlyName + "] ...Started.  Now=" + System.DateTime.Now.ToLongTimeString());
                    bSuccess = true;
                }
                else
                {
                    Logger.Trace("[BaseBackgroundTask:Start:" + m_sFriendlyName + "] Already Running");
                }
            }

            Logger.Trace("[BaseBackgroundTask:Start:" + m_sFriendlyName + "] bSuccess=" + bSuccess);
            return bSuccess;
        }

        protected bool PleaseStop()
        {
            bool bSuccess = false;

            Logger.Trace("[BaseBackgroundTask:PleaseStop:" + m_sFriendlyName + "]");
            try
            {
                // The flag is set before cancelling so that the woken loop sees it and exits
                // instead of renewing the token.
                m_bPleaseStop = true;

                CancelToken();

                bSuccess = true;
            }
            catch (Exception)
            {

            }

            Logger.Trace("[BaseBackgroundTask:PleaseStop:" + m_sFriendlyName + "] bSuccess=" + bSuccess);
            return bSuccess;
        }

        protected virtual bool Tickle()
        {
            // Enqueues default(T), which is null for reference types.
            return Tickle(new List<T>(){default(T)});
        }

        protected virtual bool Tickle(T oParameter)
        {
            return Tickle(new List<T>(){oParameter});
        }

        protected virtual bool Tickle(List<T> oParameters)
        {
            bool bSuccess = false;

            Logger.Trace("[BaseBackgroundTask:Tickle:" + m_sFriendlyName + "]");

            // When the loop is not running, nothing is enqueued and false is returned.
            if (m_bRunning)
            {
                try
                {
                    foreach (T oParameter in oParameters)
                    {
                        m_oTaskParameters.Enqueue(oParameter);
                    }

                    // Items are enqueued before the cancel, so the loop that the cancel wakes
                    // finds them already queued.
                    CancelToken();
                    bSuccess = true;
                }
                catch (Exception)
                {

                }
            }

            Logger.Trace("[BaseBackgroundTask:Tickle:" + m_sFriendlyName + "] bSuccess=" + bSuccess);
            return bSuccess;
        }


        /// <summary>
        /// Replaces the source when forced, when none exists or when it is already cancelled,
        /// disposing the old one, and returns true when it replaces it. Without renewal after a
        /// Tickle, Task.Delay would get an already-cancelled token and return at once on every
        /// pass, spinning.
        /// </summary>
        protected bool CheckTokenSource(bool bForceNew = false)
        {
            bool bGenerateToken = false;

            Logger.Trace("[BaseBackgroundTask:CheckToken:" + m_sFriendlyName + "]");
            if (bForceNew)
            {
                bGenerateToken = true;
            }
            else if (m_oCancellationTokenSource == null)
            {
                bGenerateToken = true;
            }
            else if (m_oCancellationTokenSource.IsCancellationRequested)
            {
                bGenerateToken = true;
            }


            if (bGenerateToken)
            {
                if (m_oCancellationTokenSource != null)
                {
                    m_oCancellationTokenSource.Dispose();
                    m_oCancellationTokenSource = null;
                }

                m_oCancellationTokenSource = new CancellationTokenSource();
            }

            Logger.Trace("[BaseBackgroundTask:CheckToken:" + m_sFriendlyName + "] bGenerateToken=" + bGenerateToken);
            return bGenerateToken;
        }

        protected CancellationToken GetToken()
        {
            Logger.Trace("[BaseBackgroundTask:GetToken:" + m_sFriendlyName + "]");
            // With no source the token is None, and that wait cannot be cut short.
            return m_oCancellationTokenSource != null ? m_oCancellationTokenSource.Token : CancellationToken.None;
        }

        protected bool CancelToken()
        {
            bool bSuccess = false;

            Logger.Trace("[BaseBackgroundTask:CancelToken:" + m_sFriendlyName + "]");

            if (m_oCancellationTokenSource != null)
            {
                m_oCancellationTokenSource.Cancel();
                bSuccess = true;
            }
            Logger.Trace("[BaseBackgroundTask:CancelToken:" + m_sFriendlyName + "] bSuccess=" + bSuccess);
            return bSuccess;
        }

        protected async Task BackgroundAsync()
        {
            Logger.Trace("[BaseBackgroundTask:BackgroundAsync:" + m_sFriendlyName + "]");
            do
            {
                try
                {
                    Logger.Trace("[BaseBackgroundTask:BackgroundAsync:" + m_sFriendlyName + "] CheckTasks");
                    bool bSuccess = await CheckTasks();
                    Logger.Trace("[BaseBackgroundTask:BackgroundAsync:" + m_sFriendlyName + "] bSuccess=" + bSuccess);
                }
                catch (Exception e)
                {
                    // Exceptions from a pass are logged, and the loop still goes on to the wait.
                    Logger.Trace("[BaseBackgroundTask:BackgroundAsync:" + m_sFriendlyName + "] EXCEPTION E=" + e.ToString());
                }

                CancellationToken oToken = GetToken();

                Logger.Trace("[BaseBackgroundTask:BackgroundAsync:" + m_sFriendlyName + "] Wait...");
                try
                {
                    // Example: with an interval of 120000, a Tickle 30 s into the wait throws
                    // TaskCanceledException here. The next line is then skipped, the token is
                    // renewed, and the next pass handles only the tickled items before a fresh
                    // full 2-minute wait.
                    await Task.Delay(TimeSpan.FromMilliseconds(DelayInterval), oToken);
                    m_oTaskParameters.Enqueue(DelayParameter);
                }
                catch (Exception e)
                {
                    if (e is TaskCanceledException)
                    {
                        Logger.Trace("[BaseBackgroundTask:BackgroundAsync:" + m_sFriendlyName + "] DELAY CANCELLED");
                    }
                    else
                    {
                        Logger.Trace("[BaseBackgroundTask:BackgroundAsync:" + m_sFriendlyName + "] DELAY CANCELLED E=" + e.ToString());
                    }
                }
                Logger.Trace("[BaseBackgroundTask:BackgroundAsync:" + m_sFriendlyName + "] ...Wait Complete");

                // When stopping, the cancelled source is left in place.
                if (!m_bPleaseStop)
                {
                    CheckTokenSource();
                }
            }
            while (!m_bPleaseStop);

            // Cleared only after the loop ends, which lets Start launch a new one.
            m_bRunning = false;

            Logger.Trace("[BaseBackgroundTask:BackgroundAsync:" + m_sFriendlyName + "] Complete");
        }

        /// <summary>
        /// Keeps dequeuing until the queue is empty, so items added during the pass are handled in
        /// the same pass. Returns false if any PerformTask fails but still runs the rest; an empty
        /// queue yields true.
        /// </summary>
        protected virtual async Task<bool> CheckTasks()
        {
            bool bSuccess = true;

            Logger.Trace("[BaseBackgroundTask:CheckTasks:" + m_sFriendlyName + "] Now=" + System.DateTime.Now.ToString("O"));
            Logger.Trace("[BaseBackgroundTask:CheckTasks:" + m_sFriendlyName + "] m_oTaskParameters.Count=" + m_oTaskParameters.Count);

            T oParameter;
            while (m_oTaskParameters.TryDequeue(out oParameter))
            {
                // bQueueEmpty is true when nothing else is queued at the moment this item is
                // handed over.
                bool bPerformTaskSuccess = await PerformTask(oParameter, m_oTaskParameters.IsEmpty);

                if (!bPerformTaskSuccess)
                {
                    bSuccess = false;
                }
            }

            Logger.Trace("[BaseBackgroundTask:CheckTasks:" + m_sFriendlyName + "] bSuccess=" + bSuccess);
            return bSuccess;
        }

        protected virtual async Task<bool> PerformTask(T oParameter, bool bQueueEmpty)
        {
            Logger.Trace("[BaseBackgroundTask:PerformTask:" + m_sFriendlyName + "] bQueueEmpty=" + bQueueEmpty);

            // For a null parameter, such as the default(T) that Tickle() enqueues, ToString
            // throws; the exception is caught and logged, and true is still returned.
            try
            {
                Logger.Trace("[BaseBackgroundTask:PerformTask:" + m_sFriendlyName + "] oParameter=" + oParameter.ToString());
            }
            catch (Exception e)
            {
                Logger.Trace("[BaseBackgroundTask:PerformTask:" + m_sFriendlyName + "] EXCEPTION E=" + e.ToString());
            }

            return true;
        }
    }
}
