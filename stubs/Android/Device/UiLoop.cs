// Stands in for Android's main looper: the one UI thread of the stand-in device, with its message queue and SynchronizationContext.
using System;
using System.Collections.Concurrent;
using System.Threading;

using Android.OS;

namespace Android.Device
{
	/// <summary>The device's UI thread. Everything the app does on screen runs here, one message at a time.</summary>
	public sealed class UiLoop : SynchronizationContext
	{
		private readonly BlockingCollection<Action> m_oQueue = new BlockingCollection<Action>();
		private readonly Thread m_oThread;
		private readonly Action<Exception> m_oOnCrash;
		private int m_iPending;
		private int m_iOperations;
		private long m_lLastRunTicks;

		internal UiLoop(Action<Exception> oOnCrash)
		{
			m_oOnCrash = oOnCrash;
			Looper = new Looper(this);
			m_oThread = new Thread(Run) { Name = "main", IsBackground = true };
			m_oThread.Start();
		}

		internal Looper Looper { get; private set; }

		public bool IsUiThread
		{
			get { return Thread.CurrentThread == m_oThread; }
		}

		/// <summary>Async void methods started and not yet finished (the app's event handlers at work).</summary>
		internal int Operations
		{
			get { return Volatile.Read(ref m_iOperations); }
		}

		private void Run()
		{
			SetSynchronizationContext(this);
			foreach (Action oAction in m_oQueue.GetConsumingEnumerable())
			{
				try
				{
					oAction();
				}
				catch (Exception oException)
				{
					m_oOnCrash(oException);
				}
				finally
				{
					Interlocked.Exchange(ref m_lLastRunTicks, DateTime.UtcNow.Ticks);
					Interlocked.Decrement(ref m_iPending);
				}
			}
		}

		public void Post(Action oAction)
		{
			Interlocked.Increment(ref m_iPending);
			if (m_oQueue.IsAddingCompleted)
			{
				Interlocked.Decrement(ref m_iPending);
				return;
			}
			try
			{
				m_oQueue.Add(oAction);
			}
			catch (InvalidOperationException)
			{
				Interlocked.Decrement(ref m_iPending);
			}
		}

		public void PostDelayed(Action oAction, long lDelayMillis)
		{
			Timer oTimer = null;
			oTimer = new Timer(o =>
			{
				oTimer.Dispose();
				Post(oAction);
			}, null, Math.Max(0, lDelayMillis), Timeout.Infinite);
		}

		public void RunOrPost(Action oAction)
		{
			if (IsUiThread)
			{
				oAction();
			}
			else
			{
				Post(oAction);
			}
		}

		/// <summary>Runs on the UI thread and waits; an exception is handed back to the caller.</summary>
		public T Invoke<T>(Func<T> oFunc)
		{
			if (IsUiThread)
			{
				return oFunc();
			}
			T oResult = default(T);
			Exception oError = null;
			using (ManualResetEventSlim oDone = new ManualResetEventSlim())
			{
				Post(() =>
				{
					try
					{
						oResult = oFunc();
					}
					catch (Exception oException)
					{
						oError = oException;
					}
					finally
					{
						oDone.Set();
					}
				});
				oDone.Wait();
			}
			if (oError != null)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(oError).Throw();
			}
			return oResult;
		}

		public void Invoke(Action oAction)
		{
			Invoke<bool>(() => { oAction(); return true; });
		}

		/// <summary>
		/// Waits until the queue is empty and the app's handlers are done (or the app waits for the person),
		/// and nothing has run for a short while; at most iMaxMillis.
		/// </summary>
		internal void Settle(int iMaxMillis, Func<bool> oWaitingForPerson)
		{
			DateTime dtDeadline = DateTime.UtcNow.AddMilliseconds(iMaxMillis);
			const int QUIET_MS = 60;
			while (DateTime.UtcNow < dtDeadline)
			{
				bool bIdle = Volatile.Read(ref m_iPending) == 0;
				bool bQuiet = (DateTime.UtcNow.Ticks - Interlocked.Read(ref m_lLastRunTicks)) > TimeSpan.TicksPerMillisecond * QUIET_MS;
				if (bIdle && bQuiet && (Operations <= 0 || Invoke(oWaitingForPerson)))
				{
					return;
				}
				Thread.Sleep(10);
			}
		}

		internal void Stop()
		{
			m_oQueue.CompleteAdding();
		}

		#region SynchronizationContext

		public override void Post(SendOrPostCallback oCallback, object oState)
		{
			Post(() => oCallback(oState));
		}

		public override void Send(SendOrPostCallback oCallback, object oState)
		{
			Invoke(() => oCallback(oState));
		}

		public override void OperationStarted()
		{
			Interlocked.Increment(ref m_iOperations);
		}

		public override void OperationCompleted()
		{
			Interlocked.Decrement(ref m_iOperations);
		}

		public override SynchronizationContext CreateCopy()
		{
			return this;
		}

		#endregion
	}
}
