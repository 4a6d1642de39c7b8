/*
 * Static trace facade that forwards messages to a platform logger resolved from the TinyIoC
 * container. The Enabled flag gates every message. Resolution is lazy: the first Trace call
 * resolves the logger, and while resolution keeps failing, each later call tries again.
 * Reinitialize forces a fresh resolution. Exception adds the exception's text to the message and
 * logs it at Error level.
 */
using TinyIoC;
using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Core.Diagnostics
{
    public class Logger
    {
        public static bool Enabled { get; set; } = true;
        protected static IPlatformLogger PlatformLogger { get; set; }

        /// PRIVATE CTOR - SINGLETON

        private Logger()
        {
            // EMPTY
        }

        /// PUBLIC METHODS

        public static bool
        Reinitialize()
        {
            return Initialize();
        }

        /// HELPER METHODS

        protected static bool
        Initialize()
        {
            bool bResult = false;

            try
            {
                /// Try to get PlatformLogger...
                PlatformLogger = TinyIoCContainer.Current.Resolve<IPlatformLogger>();
            }
            catch (TinyIoCResolutionException)
            {
                // Leaves the logger null rather than failing, so Trace drops the message and tries
                // to resolve again on its next call.
                PlatformLogger = null;
            }

            if (PlatformLogger != null)
            {
                bResult = true;
            }

            // True only when a logger was resolved, so callers of Reinitialize can tell whether
            // messages will be delivered.
            return bResult;
        }

        /// AREA METHODS

        public static void
        Trace(string sMessage)
        {
            Trace(sMessage, TraceLevel.Info);
        }

        public static void
        Trace(string sMessage, TraceLevel eTraceLevel)
        {
            if (Enabled == true)
            {
                if (PlatformLogger == null)
                {
                    Initialize();
                }

                if (PlatformLogger != null)
                {
                    PlatformLogger.Trace(sMessage, eTraceLevel);
                }
            }
        }

        public static void
        Exception(string sMessage, System.Exception oException)
        {
            // String concatenation uses the exception's ToString, which usually includes its type,
            // message and stack trace.
            Trace(sMessage + " EXCEPTION E=" + oException, TraceLevel.Error);
        }
    }
}
