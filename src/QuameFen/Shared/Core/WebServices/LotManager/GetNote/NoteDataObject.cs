/*
 * One note record in a getNotes response. Timestamp is a DateTime that defaults to
 * DateTime.MinValue, while TimestampTzAdjusted stays a string. Every other string starts empty and
 * ID starts at -1.
 */
using System;

using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetNote
{
    public class NoteDataObject : BaseJsonObject
    {
        public NoteDataObject() : base()
        {
            this.ID = -1;
            this.Type = string.Empty;
            this.Text = string.Empty;
            this.Username = string.Empty;
            this.Fullname = string.Empty;
            this.Timestamp = DateTime.MinValue;
            this.TimestampTzAdjusted = string.Empty;
            this.Excerpt = string.Empty;
        }

        public long ID {get; set;}
        public string Type { get; set; }
        public string Text { get; set; }
        public string Username { get; set; }
        public string Fullname { get; set; }
        public DateTime Timestamp { get; set; }
        public string TimestampTzAdjusted { get; set; }
        public string Excerpt { get; set; }
    }
}
