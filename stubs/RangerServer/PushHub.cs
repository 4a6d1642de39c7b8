// Stands in for the SignalR 2 push hub "privatePropertyHub" (persistent connection + hubs protocol, long polling only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RangerServer
{
	/// <summary>
	/// Serves a message queue to SignalR 2 clients over long polling only. Negotiate, connect,
	/// start, poll, reconnect, send and abort all share one connection table under the store lock,
	/// and Push queues messages that a waiting poll picks up. SignalR 2 itself also offers
	/// WebSockets, server-sent events and forever frame, but here a connect with any transport
	/// other than longPolling gets 404.
	/// </summary>
	public class PushHub
	{
		public const string HUB_NAME = "privatePropertyHub";
		public const string CLIENT_METHOD = "sendPrivateMessage";
		public static TimeSpan PollHold = TimeSpan.FromSeconds(20);
		private static readonly TimeSpan c_oIdleLimit = TimeSpan.FromSeconds(90);

		private readonly Store m_oStore;
		private readonly Dictionary<string, Connection> m_oConnections = new Dictionary<string, Connection>();
		private readonly CancellationToken m_oStopping;

		private class Connection
		{
			public string ID;
			public string Token;
			public HashSet<string> Groups = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			public List<(long lCursor, PushMessage oMessage)> Queue = new List<(long, PushMessage)>();
			public long Cursor;
			public TaskCompletionSource<bool> Signal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
			public DateTime LastSeenUtc = DateTime.UtcNow;
			public bool Aborted;
		}

		public PushHub(Store oStore, CancellationToken oStopping)
		{
			m_oStore = oStore;
			m_oStopping = oStopping;
		}

		#region Server side API
		/// <summary>Stores a message for the session and queues it on every connection in group AS&lt;session&gt;.</summary>
		public PushMessage Push(long lSessionID, string sCode, string sParams)
		{
			lock (m_oStore.Lock)
			{
				var oMessage = new PushMessage { ID = m_oStore.NewMessageID(), SessionID = lSessionID, Code = sCode, Params = sParams ?? string.Empty, CreatedUtc = DateTime.UtcNow };
				m_oStore.Messages.Add(oMessage);
				Resend(oMessage);
				return oMessage;
			}
		}

		/// <summary>Queues a stored message again, same id, on every connection in its session's group (a redelivery).</summary>
		public void Resend(PushMessage oMessage)
		{
			lock (m_oStore.Lock)
			{
				foreach (var oConnection in m_oConnections.Values.Where(c => c.Groups.Contains("AS" + oMessage.SessionID)))
				{
					Enqueue(oConnection, oMessage);
				}
			}
		}

		public void DropSession(long lSessionID)
		{
			lock (m_oStore.Lock)
			{
				foreach (var oConnection in m_oConnections.Values)
				{
					oConnection.Groups.Remove("AS" + lSessionID);
				}
			}
		}

		public int ConnectionCount(long lSessionID)
		{
			lock (m_oStore.Lock)
			{
				return m_oConnections.Values.Count(c => c.Groups.Contains("AS" + lSessionID));
			}
		}

		private static void Enqueue(Connection oConnection, PushMessage oMessage)
		{
			oConnection.Queue.Add((++oConnection.Cursor, oMessage));
			oConnection.Signal.TrySetResult(true);
		}
		#endregion

		#region Transport
		public void Map(WebApplication oApp)
		{
			foreach (var sBase in new[] { "/signalr/signalr", "/signalr" })
			{
				oApp.MapMethods(sBase + "/{action}", new[] { "GET", "POST" }, (HttpContext c, string action) => Handle(c, sBase, action));
			}
		}

		private async Task Handle(HttpContext oContext, string sBase, string sAction)
		{
			var oQuery = oContext.Request.Query;
			var sTransport = oQuery["transport"].ToString();
			Connection oConnection = null;
			lock (m_oStore.Lock)
			{
				Sweep();
				var sToken = oQuery["connectionToken"].ToString();
				if (sToken.Length > 0 && m_oConnections.TryGetValue(sToken, out oConnection))
				{
					oConnection.LastSeenUtc = DateTime.UtcNow;
				}
			}
			switch (sAction.ToLowerInvariant())
			{
				case "negotiate":
					{
						// The token is a bare random GUID that serves as the table key, whereas
						// SignalR 2 hands out a protected token that carries the connection id and
						// user name.
						var oNew = new Connection { ID = Guid.NewGuid().ToString(), Token = Guid.NewGuid().ToString("N") };
						lock (m_oStore.Lock)
						{
							m_oConnections[oNew.Token] = oNew;
						}
						// TryWebSockets is false and KeepAliveTimeout is null, so clients skip
						// WebSockets and run no keep-alive checks; SignalR 2 offers WebSockets
						// where the host supports them and enables keep-alive by default.
						await WriteJson(oContext, new JObject
						{
							["Url"] = sBase, ["ConnectionToken"] = oNew.Token, ["ConnectionId"] = oNew.ID,
							["KeepAliveTimeout"] = null, ["DisconnectTimeout"] = 30.0, ["ConnectionTimeout"] = 110.0,
							["TryWebSockets"] = false, ["ProtocolVersion"] = "1.5", ["TransportConnectTimeout"] = 5.0, ["LongPollDelay"] = 0.0
						});
						return;
					}
				case "connect":
					if (sTransport != "longPolling" || oConnection == null)
					{
						oContext.Response.StatusCode = 404;
						return;
					}
					await WriteJson(oContext, new JObject { ["C"] = oConnection.Cursor.ToString(), ["S"] = 1, ["M"] = new JArray() });
					return;
				case "start":
					if (oConnection == null) { oContext.Response.StatusCode = 404; return; }
					await WriteJson(oContext, new JObject { ["Response"] = "started" });
					return;
				case "poll":
				case "reconnect":
					if (oConnection == null || sTransport != "longPolling") { oContext.Response.StatusCode = 404; return; }
					long.TryParse(oQuery["messageId"].ToString(), out var lAfter);
					await WriteJson(oContext, await Poll(oConnection, lAfter, oContext.RequestAborted));
					return;
				case "send":
					if (oConnection == null) { oContext.Response.StatusCode = 404; return; }
					await WriteJson(oContext, await Send(oContext, oConnection));
					return;
				case "abort":
					if (oConnection != null) Remove(oConnection);
					await WriteJson(oContext, new JObject());
					return;
				default:
					oContext.Response.StatusCode = 404;
					return;
			}
		}

		private async Task<JObject> Poll(Connection oConnection, long lAfter, CancellationToken oAborted)
		{
			var dtDeadline = DateTime.UtcNow + PollHold;
			while (true)
			{
				Task oSignal;
				lock (m_oStore.Lock)
				{
					// the client's cursor says what it has: forget older entries
					oConnection.Queue.RemoveAll(q => q.lCursor <= lAfter);
					if (oConnection.Queue.Count > 0 || oConnection.Aborted)
					{
						var oMessages = new JArray();
						foreach (var (_, oMessage) in oConnection.Queue)
						{
							oMessage.DeliveredUtc ??= DateTime.UtcNow;
							oMessage.DeliveredTo.Add(oConnection.ID);
							oMessages.Add(new JObject { ["H"] = HUB_NAME, ["M"] = CLIENT_METHOD, ["A"] = new JArray(oConnection.ID, "system", oMessage.Text) });
						}
						var lCursor = oConnection.Queue.Count > 0 ? oConnection.Queue[^1].lCursor : oConnection.Cursor;
						oConnection.Queue.Clear();
						return new JObject { ["C"] = lCursor.ToString(), ["M"] = oMessages };
					}
					if (oConnection.Signal.Task.IsCompleted)
					{
						oConnection.Signal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
					}
					oSignal = oConnection.Signal.Task;
					oConnection.LastSeenUtc = DateTime.UtcNow;
				}
				var oRemaining = dtDeadline - DateTime.UtcNow;
				if (oRemaining <= TimeSpan.Zero || oAborted.IsCancellationRequested || m_oStopping.IsCancellationRequested)
				{
					return new JObject { ["C"] = oConnection.Cursor.ToString(), ["M"] = new JArray() };
				}
				using var oCancel = CancellationTokenSource.CreateLinkedTokenSource(oAborted, m_oStopping);
				await Task.WhenAny(oSignal, Task.Delay(oRemaining, oCancel.Token));
			}
		}

		private async Task<JObject> Send(HttpContext oContext, Connection oConnection)
		{
			// body is "data=<url-encoded JSON>" sent WITHOUT a form content type: read it raw
			string sBody;
			using (var oReader = new StreamReader(oContext.Request.Body))
			{
				sBody = await oReader.ReadToEndAsync();
			}
			var sData = sBody.Split('&').Select(s => s.Split('=', 2)).Where(a => a.Length == 2 && a[0] == "data").Select(a => WebUtility.UrlDecode(a[1])).FirstOrDefault();
			JObject oInvocation;
			try
			{
				oInvocation = JObject.Parse(sData ?? string.Empty);
			}
			catch (JsonException)
			{
				oContext.Response.StatusCode = 400;
				return new JObject();
			}
			var sCallID = oInvocation.Value<string>("I") ?? "0";
			var sHub = oInvocation.Value<string>("H") ?? string.Empty;
			var sMethod = oInvocation.Value<string>("M") ?? string.Empty;
			var oArgs = oInvocation["A"] as JArray ?? new JArray();
			var oReply = new JObject { ["I"] = sCallID };
			if (!string.Equals(sHub, HUB_NAME, StringComparison.OrdinalIgnoreCase))
			{
				oReply["E"] = "'" + sHub + "' Hub could not be resolved.";
				return oReply;
			}
			lock (m_oStore.Lock)
			{
				switch (sMethod.ToLowerInvariant())
				{
					case "joingroup":
						{
							var sGroup = oArgs.Count > 0 ? oArgs[0].ToString() : string.Empty;
							if (!sGroup.StartsWith("AS", StringComparison.OrdinalIgnoreCase) || !long.TryParse(sGroup.Substring(2), out var lSessionID) || m_oStore.OpenSession(lSessionID) == null)
							{
								oReply["E"] = "Group '" + sGroup + "' is not an open session.";
								break;
							}
							oConnection.Groups.Add("AS" + lSessionID);
							// messages pushed while the session had no connection go out now
							foreach (var oMessage in m_oStore.Messages.Where(m => m.SessionID == lSessionID && m.DeliveredUtc == null && !oConnection.Queue.Any(q => q.oMessage == m)))
							{
								Enqueue(oConnection, oMessage);
							}
							break;
						}
					case "ackbyid":
						{
							var sID = oArgs.Count > 0 ? oArgs[0].ToString() : string.Empty;
							var oMessage = m_oStore.Messages.FirstOrDefault(m => m.ID.ToString() == sID);
							if (oMessage == null)
							{
								oReply["R"] = false;
								break;
							}
							oMessage.AckedUtc ??= DateTime.UtcNow;
							oReply["R"] = true;
							break;
						}
					default:
						oReply["E"] = "'" + sMethod + "' method could not be resolved.";
						break;
				}
			}
			return oReply;
		}

		private void Remove(Connection oConnection)
		{
			lock (m_oStore.Lock)
			{
				oConnection.Aborted = true;
				oConnection.Signal.TrySetResult(true);
				m_oConnections.Remove(oConnection.Token);
			}
		}

		/// <summary>Drops connections nobody has polled for a while (called under the store lock).</summary>
		private void Sweep()
		{
			foreach (var oStale in m_oConnections.Values.Where(c => DateTime.UtcNow - c.LastSeenUtc > c_oIdleLimit + PollHold).ToList())
			{
				oStale.Aborted = true;
				m_oConnections.Remove(oStale.Token);
			}
		}

		private static Task WriteJson(HttpContext oContext, JObject oBody)
		{
			oContext.Response.ContentType = "application/json; charset=utf-8";
			return oContext.Response.WriteAsync(oBody.ToString(Formatting.None));
		}
		#endregion
	}
}
