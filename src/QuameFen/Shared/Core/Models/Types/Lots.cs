/*
 * Holds a list of Lot objects built from LotDataObject entries, and can look one up by ID or
 * render the whole list as one string.
 */
using System.Collections.Generic;
using System.Linq;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.WebServices.General.AppSessionService.GetConfiguration;

namespace QuameFen.Shared.Core.Models.Types
{
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    public class Lots : List<Lot>
    {
        public Lots()
        {
            Logger.Trace("[Lots:Lots]");
        }

        /// <summary>
        /// A null input gives an empty list. Otherwise each data object is wrapped in a new Lot in
        /// input order, and duplicates are kept.
        /// </summary>
        public Lots(List<LotDataObject> oLotDataObjects) : this()
        {
            // ReSharper disable once ConvertIfStatementToNullCoalescingExpression
            if (oLotDataObjects != null)
            {
                foreach (LotDataObject dataObject in oLotDataObjects)
                {
                    Add(new Lot(dataObject));
                }
            }
        }

        public Lot Match(long lLotId)
        {
            Logger.Trace("[Lots:Match]");
            // Scans in list order and returns the first lot with a matching ID, or the default
            // value when none match.
            Lot oMatch =
                (from lot in this where lot.ID == lLotId select lot).FirstOrDefault();
            Logger.Trace($"[Lots:Match] oMatch={StringUtilities.ForceString(oMatch)}");
            return oMatch;
        }

        public override string ToString()
        {
            // Lot strings are joined with no separator. An empty list yields just "Lots=".
            return $"Lots={string.Concat(this.Select(o => o.ToString()))}";
        }
    }
}
