/*
 * Extends the shared helper base with a static string-to-string dictionary that all instances
 * share and that starts out null.
 */
using System.Collections;
using System.Collections.Generic;

using QuameFen.Shared.Core.Models.Common;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Database;

namespace QuameFen.Shared.Core.Models.LotManager
{
    public class ConfigurationModel : RangerModel
    {
        protected static IDictionary<string, string> m_oLots = null;
    }
}
