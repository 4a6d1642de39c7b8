/*
 * Logs construction, then calls the virtual SubscribeToMessengerEvents hook. The base version of
 * that hook subscribes to nothing and returns false.
 */
using BririDex.Shared.Core.Diagnostics;

namespace BririDex.Shared.Core.Models
{
    // class BaseBackgroundModel
    public class BaseBackgroundModel : BaseModel
    {
        // ctor()
        public BaseBackgroundModel()
        {
            Logger.Trace("[BaseBackgroundModel:BaseBackgroundModel]");

            // An override runs here before the derived constructor body, so it must not depend on
            // fields that body sets.
            SubscribeToMessengerEvents();
        }

        // SubscribeToMessengerEvents() 
        protected virtual bool SubscribeToMessengerEvents()
        {
            bool bSuccess = false;

            Logger.Trace("[BaseBackgroundModel:SubscribeToMessengerEvents] bSuccess=" + bSuccess);

            return (bSuccess);
        }

    } // BaseBackgroundModel


} // namespace
