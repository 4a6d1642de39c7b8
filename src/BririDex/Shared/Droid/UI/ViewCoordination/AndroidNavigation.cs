/*
 * Implements platform navigation on Android by storing whether the back button is enabled on the
 * assigned activity and having Android rebuild its options menu.
 */
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Diagnostics;

namespace BririDex.Shared.Droid.UI.ViewCoordination
{
    public class AndroidNavigation : IPlatformNavigation
    {
        public BaseFragmentActivity Activity { get; set; }

        /// <summary>
        /// Enable or disable backward navigation
        /// </summary>
        /// <param name="bEnabled"></param>
        /// <returns><see cref="System.Boolean"/></returns>
        public bool EnableBackwardkNavigation(bool bEnabled)
        {
            // Always returns true, even when no activity is assigned and nothing changes.
            bool bSuccess = true;

            Logger.Trace("[AndroidNavigation:EnableBackwardkNavigation] bEnabled=" + bEnabled);
            if(this.Activity != null)
            {
                this.Activity.BackButtonEnabled = bEnabled;
                // Makes Android recreate the options menu so it can reflect the new flag.
                this.Activity.InvalidateOptionsMenu();
            }

            return bSuccess;
        }
    }
}
