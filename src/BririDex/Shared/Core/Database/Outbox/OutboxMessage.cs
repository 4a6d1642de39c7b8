/*
 * Defines the stored outbox row as a sqlite-net table with an auto-increment key, an indexed
 * priority and lookup token, send-attempt bookkeeping, and the message, context and lookup
 * payloads kept as strings alongside the message type name.
 */
using System;

using BririDex.Shared.Core.Utilities;

using SQLite;

namespace BririDex.Shared.Core.Database.Outbox
{
    public class OutboxMessage : BaseTable
    {
        public OutboxMessage()
        {

        }

        /// <summary>
        /// Copies every column, the key included, so the new instance still refers to the same
        /// stored row while being a separate object.
        /// </summary>
        public OutboxMessage(OutboxMessage oMessage)
        {
            OutboxMessageId = oMessage.OutboxMessageId;
            Priority = oMessage.Priority;
            CreatedDate = oMessage.CreatedDate;
            LastAttemptedDate = oMessage.LastAttemptedDate;
            TotalAttempts = oMessage.TotalAttempts;
            MessageTypeName = oMessage.MessageTypeName;
            MessageJson = oMessage.MessageJson;
            ContextJson = oMessage.ContextJson;
            LookupToken = oMessage.LookupToken;
            LookupJson = oMessage.LookupJson;
        }

        [AutoIncrement, PrimaryKey]
        public int OutboxMessageId { get; set; }

        [Indexed]
        public OutboxMessagePriority Priority { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime LastAttemptedDate { get; set; }

        public int TotalAttempts { get; set; }

        public string MessageTypeName { get; set; }

        public string MessageJson { get; set; }

        public string ContextJson { get ; set; }

        /// <summary>
        /// Indexed because rows are looked up by this token as well as by key.
        /// </summary>
        [Indexed]
        public string LookupToken { get; set; }

        public string LookupJson { get; set; }


        /// <summary>
        /// Produces a property listing, used when the row is written to trace logs.
        /// </summary>
        public override string ToString()
        {
            return (StringUtilities.GetProperties(this));
        }
    }
}
