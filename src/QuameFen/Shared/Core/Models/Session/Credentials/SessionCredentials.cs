/*
 * Serves as the abstract base for session credentials, carrying the client type and a ToString
 * that lists the object's properties through the shared string utility. Validate is virtual and
 * empty here, so calling it on a subclass that does not override it has no effect.
 */
using Newtonsoft.Json;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.Session.Credentials
{
    public abstract class SessionCredentials
    {
        #region Constructors

        public SessionCredentials()
        {
            Logger.Trace("[SessionCredentials:SessionCredentials]");
        }

        #endregion Constructors

        #region Properties

        public SessionClientType SessionClientType { get; set; }

        #endregion Properties

        #region Methods

        public virtual void Validate()
        {
        }

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }

        #endregion Methods
    }
}
