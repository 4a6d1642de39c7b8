/*
 * Result type for adding a note with no properties of its own; its ToString text comes from
 * StringUtilities.GetProperties.
 */
using System;

using QuameFen.Shared.Core.WebServices.LotManager.AddNote;

using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.AddNote
{
    public class AddNoteResult
    {
        #region Constructors and Destructor

        public AddNoteResult()
        {
        }

        public AddNoteResult(AddNoteDataObject oNoteDataObject)
        {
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
