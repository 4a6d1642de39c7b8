/*
 * Data objects for the event-logging call: an event entry, system info with a company ID, and
 * client identity; each constructor gives every property a default, so a new object has no null
 * strings.
 */
namespace QuameFen.Shared.Core.WebServices.PrivateProperty.EventService.Common
{
	using System;
	using Newtonsoft.Json;
	using BririDex.Shared.Core.WebServices;

	public class EventLogDataObject : BaseJsonObject
	{
		public String Code { get; set; }
		public String Severity { get; set; }
		public DateTime Timestamp { get; set; }
		public String Summary { get; set; }
		public String Detail { get; set; }

		public EventLogDataObject ()
		{
			this.Code = String.Empty;
			// Severity is a string, and new events start at "10".
			this.Severity = "10";
			// DateTime.Now gives local time taken when the object is built, not when it is sent,
			// so set Timestamp again if the event happens later.
			this.Timestamp = DateTime.Now;
			this.Summary = String.Empty;
			this.Detail = String.Empty;
		}
	}

	public class SystemInfoDataObject : BaseJsonObject
	{
		public Int64 CompanyID { get; set; }

		public SystemInfoDataObject ()
		{
			this.CompanyID = 0;
		}
	}

	public class ClientDataObject : BaseJsonObject
	{
		public String ID { get; set; }
		public String IP { get; set; }
		public String HostName { get; set; }

		public ClientDataObject ()
		{
			this.ID = String.Empty;
			this.IP = String.Empty;
			this.HostName = String.Empty;
		}
	}
}
