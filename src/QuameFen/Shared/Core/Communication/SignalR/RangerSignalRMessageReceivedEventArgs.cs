/*
 * Event data that carries one received SignalR message to handlers. The message is assigned
 * through the property after construction, not passed to the constructor.
 */
using System;

using QuameFen.Shared.Core.Communication.SignalR.Messages;

namespace QuameFen.Shared.Core.Communication.SignalR
{
    public class RangerSignalRMessageReceivedEventArgs : EventArgs
    {
        #region Constructors
        public RangerSignalRMessageReceivedEventArgs()
        {
        }
        #endregion

        #region Properties
        public SignalRMessage SignalRMessage { get; set; }
        #endregion
    }
}
