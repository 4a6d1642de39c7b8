/*
 * An empty JSON item type; everything it has comes from BaseJsonObject.
 */
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.LotManager.AddNote
{
    public class AddNoteDataObject : BaseJsonObject
    {
    }
}
