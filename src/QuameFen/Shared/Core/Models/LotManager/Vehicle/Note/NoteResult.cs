/*
 * Holds one note: its ID, type, text, user name, full name, two timestamp forms and excerpt. It is
 * filled either with sentinel defaults or by copying a NoteDataObject from the get-note service
 * field by field.
 */
using System;

using QuameFen.Shared.Core.WebServices.LotManager.GetNote;

using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Note
{
    public class NoteResult
    {
        #region Constructors and Destructor

        public NoteResult()
        {
            // Defaults mark an unset note: ID -1, empty strings, and DateTime.MinValue for
            // Timestamp.
            ID = -1;
            Type = string.Empty;
            Text = string.Empty;
            Username = string.Empty;
            Fullname = string.Empty;
            Timestamp = DateTime.MinValue;
            TimestampTzAdjusted = string.Empty;
            Excerpt = string.Empty;
        }

        /// <summary>
        /// Copies all eight values as they are, nulls included; a null oNoteDataObject throws
        /// NullReferenceException, which NoteModel.Execute catches.
        /// </summary>
        public NoteResult(NoteDataObject oNoteDataObject)
        {
            ID = oNoteDataObject.ID;
            Type = oNoteDataObject.Type;
            Text = oNoteDataObject.Text;
            Username = oNoteDataObject.Username;
            Fullname = oNoteDataObject.Fullname;
            Timestamp = oNoteDataObject.Timestamp;
            // The adjusted timestamp is taken as a ready-made string and is not computed from
            // Timestamp.
            TimestampTzAdjusted = oNoteDataObject.TimestampTzAdjusted;
            Excerpt = oNoteDataObject.Excerpt;
        }

        #endregion

        #region Properties

        public long ID
        {
            get;
            set;
        }

        public string Type
        {
            get;
            set;
        }

        public string Text
        {
            get;
            set;
        }

        public string Username
        {
            get;
            set;
        }

        public string Fullname
        {
            get;
            set;
        }

        public DateTime Timestamp
        {
            get;
            set;
        }

        public string TimestampTzAdjusted
        {
            get;
            set;
        }

        public string Excerpt
        {
            get;
            set;
        }

        #endregion

        #region Methods

        #region Object Overrides

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }

        #endregion

        #endregion
    }
}
