/*
 * Request types for the event-logging call: the payload creates its event log, system info and
 * client objects in its constructor, so callers can set their fields right away.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.EventService.LogRangerEvent
{
	using BririDex.Shared.Core.Diagnostics;
	using QuameFen.Shared.Core.WebServices.Common;
	using QuameFen.Shared.Core.WebServices.PrivateProperty.EventService.Common;

	public class LogRangerEventRequestPayload : RangerRequestPayload
	{
		/// <summary>
		/// Replacing any of these objects with null discards the defaults the constructor set.
		/// </summary>
		public EventLogDataObject EventLog { get; set; }
		public SystemInfoDataObject SystemInfo { get; set; }
		public ClientDataObject Client { get; set; }

		public LogRangerEventRequestPayload ()
		{
			Logger.Trace("[LogRangerEventRequestPayload:LogRangerEventRequestPayload]");

			this.EventLog = new EventLogDataObject();
			this.SystemInfo = new SystemInfoDataObject();
			this.Client = new ClientDataObject();
		}
	}

	public class LogRangerEventRequest : RangerRequest<LogRangerEventRequestPayload>
	{
		public LogRangerEventRequest ()
		{
			Logger.Trace("[LogRangerEventRequest:LogRangerEventRequest]");
		}

		/// <summary>
		/// Returns the inherited Payload, so req and Payload always name the same object.
		/// </summary>
		public LogRangerEventRequestPayload req { 
			get { 
				return this.Payload;
			}
		}
	}
}
