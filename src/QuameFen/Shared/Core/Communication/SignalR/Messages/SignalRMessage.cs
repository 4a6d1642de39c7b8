/*
 * Turns a caret-delimited text message into an ID, a code with its message type, and a list of
 * parameters, and decides whether the receiver should acknowledge it. A static table maps
 * upper-cased codes to message types. The string constructor first sets defaults through the
 * parameterless one and then parses, so any field the input lacks keeps its default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Communication.SignalR.Messages
{
	public class SignalRMessage
	{
		#region Fields & Constants

		protected const char FIELD_DELIMITER = '^';

		/// <summary>
		/// Keys must be upper-case because Parse upper-cases the incoming code before looking it
		/// up; adding a duplicate key would throw inside the static constructor.
		/// </summary>
		protected static Dictionary<string,SignalRMessageType> MessageCodes;

		#endregion

		#region Constructors

		static SignalRMessage()
		{
			MessageCodes = new Dictionary<string, SignalRMessageType> ();
			MessageCodes.Add ("ACK", SignalRMessageType.Ack);
			MessageCodes.Add ("PPTCLU", SignalRMessageType.PrivatePropertyTowCompanyLotsUpdated);
			MessageCodes.Add ("PPSJA", SignalRMessageType.PrivatePropertySpotterJobAssigned);
			MessageCodes.Add ("PPSJU", SignalRMessageType.PrivatePropertySpotterJobUnassigned);
			MessageCodes.Add ("PPJOBU", SignalRMessageType.PrivatePropertySpotterJobUpdated);
			MessageCodes.Add ("PPVIOU", SignalRMessageType.PrivatePropertyViolationUpdated);
			MessageCodes.Add ("PING", SignalRMessageType.Ping);
		}

		public SignalRMessage ()
		{
			Logger.Trace("[SignalRMessage:SignalRMessage]");

			this.MessageID = string.Empty;
			this.MessageType = SignalRMessageType.Unknown;
			this.MessageCode = string.Empty;
			this.MessageParameters = new List<string>();
		}

		/// <summary>
		/// Chaining to this() creates the parameter list that Parse appends to, before parsing
		/// starts.
		/// </summary>
		public SignalRMessage (string sMessage) : this()
		{
			this.Parse (sMessage);
		}

		#endregion

		#region Public Properties

		public string MessageID { get; protected set; }

		public SignalRMessageType MessageType { get; protected set; }

		public string MessageCode { get; protected set; }

		public List<string> MessageParameters { get; protected set; }

		#endregion

		#region Methods

		protected bool Parse(string sMessage)
		{
			bool bSuccess = false;

			if (sMessage != null && sMessage.Length > 0) 
			{
				Logger.Trace ("[SignalRMessage:Parse] sMessage=" + sMessage);

				// Split keeps empty fields, so "7^^x" gives ID "7", an empty code and the single
				// parameter "x".
				List<string> oFields = sMessage.Split (SignalRMessage.FIELD_DELIMITER).ToList ();

				Logger.Trace ("[SignalRMessage:Parse] oFields=" + (oFields != null ? string.Join (",", oFields.ToArray ()) : "NULL!!!"));

				// With fewer than two fields nothing is assigned, so the message stays Unknown
				// with an empty ID and code.
				if (oFields != null && oFields.Count >= 2 && oFields [0] != null && oFields [1] != null)
				{
					this.MessageID = oFields [0];

					// For "42^ack^a^b", "ACK" matches, so the type becomes Ack while MessageCode
					// keeps "ack" and the parameters are a and b; an unlisted code leaves the type
					// Unknown but is still stored.
					if (SignalRMessage.MessageCodes.ContainsKey (oFields [1].ToUpper ())) 
					{
						this.MessageType = SignalRMessage.MessageCodes [oFields [1].ToUpper ()];
					}

					this.MessageCode = oFields [1];

					if (oFields.Count > 2)
					{
						this.MessageParameters.AddRange (oFields.GetRange (2, oFields.Count - 2));
					}
				}
			}

			Logger.Trace ("[SignalRMessage:Parse] Complete");

			return bSuccess;
		}

		/// <summary>
		/// Determines whether acknowledgement is required for the message
		/// </summary>
		/// <returns><c>true</c> if ACK is required; otherwise, <c>false</c>.</returns>
		/// <param name="oWhitelist">List or null</param>
		public bool IsAcknowledgementRequired (List<string> oWhitelist = null)
		{
			// Acknowledgement is required by default; an exact MessageID match in the whitelist is
			// checked before the Ack type.
			bool bRequired = true;

			if (this.MessageID != null && oWhitelist != null && oWhitelist.Contains (this.MessageID)) 
			{
				Logger.Trace ("[SignalRMessage:IsAcknowledgementRequired] MessageID is whitelisted");
				bRequired = false;
			}

			else if (this.MessageType == SignalRMessageType.Ack) 
			{
				Logger.Trace ("[SignalRMessage:IsAcknowledgementRequired] MessageType is Ack");
				bRequired = false;
			}

			Logger.Trace ("[SignalRMessage:IsAcknowledgementRequired] bRequired=" + bRequired);

			return bRequired;
		}

		#endregion

		#region Overrides

		public override string ToString ()
		{
			return StringUtilities.GetProperties(this);
		}

		#endregion
	}
}
