/*
 * Base classes for messages sent to the UI, with ToString listing the public properties through
 * StringUtilities.GetProperties for trace output.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Core.UI.Messages
{
    /// <summary>
    /// Subclasses add their own properties, which then appear in ToString.
    /// </summary>
    public class BaseUIMessage
    {

        #region Constructors

        public BaseUIMessage()
        {
            Logger.Trace("[BaseUIMessage:BaseUIMessage]");
        }

        #endregion





        #region Utility Methods

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }

        #endregion
    }

    /// <summary>
    /// Generic variant carrying one typed Payload; it does not derive from the non-generic
    /// BaseUIMessage.
    /// </summary>
    public class BaseUIMessage<T>
    {

        #region Constructors

        public BaseUIMessage()
        {
            Logger.Trace("[BaseUIMessage<T>:BaseUIMessage]");
        }

        #endregion


        #region Properties

        /// <summary>
        /// Defaults to default(T) until a sender sets it.
        /// </summary>
        public T Payload { get; set; }
        #endregion


        #region Utility Methods

        /// <summary>
        /// Output includes Payload, so what it shows depends on how GetProperties renders T.
        /// </summary>
        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }

        #endregion
    }
}
