/*
 * A background task that handles SignalR messages handed to it through ProcessMessage, which
 * passes them to the base class's Tickle. The base class then calls PerformTask. Only Ping
 * messages have an effect: each one raises a local alert through the IAlertManager resolved from
 * TinyIoC. The constructor gives the base a 30-second DelayInterval and a blank SignalRMessage as
 * DelayParameter.
 */
using System;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.Threading;
using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.UI.Alert;

using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.Communication.SignalR.Messages;

namespace QuameFen.Shared.Core.Models.Push
{
    public class MessageProcessorBackgroundTask : BaseBackgroundTask<SignalRMessage>
    {
        #region Constructors
        public MessageProcessorBackgroundTask() : base("MessageProcessorBackgroundTask")
        {
            Logger.Trace("[MessageProcessorBackgroundTask:MessageProcessorBackgroundTask]");

			// Thirty seconds expressed in milliseconds: 30000, stored as a long.
			DelayInterval = (long)TimeSpan.FromSeconds(30).TotalMilliseconds;
			DelayParameter = new SignalRMessage();
        }
        #endregion

        #region Public Methods
		/// <summary>
		/// Defaults to immediate delay expiration and forwards the flag unchanged to the base.
		/// </summary>
		public bool Start(bool bImmediateDelayExpiration = true)
		{
			Logger.Trace("[MessageProcessorBackgroundTask:Start]");
			return base.Start(bImmediateDelayExpiration);
		}

		public bool PleaseStop()
		{
			Logger.Trace("[MessageProcessorBackgroundTask:PleaseStop]");
			return base.PleaseStop();
		}

        public bool ProcessMessage(SignalRMessage oMessage)
        {
            Logger.Trace("[MessageProcessorBackgroundTask:ProcessMessage]");
            return Tickle(oMessage);
        }
        #endregion

        #region Protected Methods
	    /// <summary>
	    /// Always returns true, whether the parameter is null or of any type. Non-Ping messages are
	    /// accepted but do nothing.
	    /// </summary>
	    protected override async Task<bool> PerformTask(SignalRMessage oParameter, bool bQueueEmpty)
		{
			bool bResult = false;

			Logger.Trace("[MessageProcessorBackgroundTask:PerformTask]");

            if (oParameter != null)
            {
                Logger.Trace("[MessageProcessorBackgroundTask:PerformTask] oParameter=" + oParameter.ToString());
                Logger.Trace("[MessageProcessorBackgroundTask:PerformTask] bQueueEmpty=" + bQueueEmpty);

                switch(oParameter.MessageType)
                {
                    case SignalRMessageType.Ping:
                        Logger.Trace("[MessageProcessorBackgroundTask:PerformTask] Ping");

                        // Resolved for each ping. If no alert manager is registered, the ping
                        // produces nothing beyond trace output.
                        IAlertManager<RangerAlertType> oIAlertManager = TinyIoC.TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
                        if(oIAlertManager != null)
                        {
                            DateTime oDateTime = DateTime.Now;
                            // The time shown is the local time at processing, not a time taken
                            // from the message.
                            oIAlertManager.Notify("SignalR Ping", "Received at " + oDateTime.ToString(), RangerAlertType.Ping, true);
                        }
                        
                        break;
                }
            }

			bResult = true;

			return bResult;
		}
		#endregion
    }
}
