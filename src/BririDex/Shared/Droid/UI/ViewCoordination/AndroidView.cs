using Android.Views;
using BririDex.Shared.Core.UI.ViewCoordination;

namespace BririDex.Shared.Droid.UI.ViewCoordination
{
    /// <summary>
    /// Wrapper for the Android view, so that we can use it in the Coordinator base class
    /// </summary>
    public class AndroidView : IPlatformView
    {
        /// <summary>
        /// Any object that is subclass of the Android.Views.View object for the platform
        /// </summary>
        public View View { get; set; }

        /// <summary>
        /// Makes the view visible
        /// </summary>
        /// <returns><see cref="bool"/></returns>
        public bool Show()
        {
            bool bSuccess = false;

            if(this.View != null)
            {
                // Show and Hide return false only when no view is wrapped.
                this.View.Visibility = ViewStates.Visible;
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// Makes the view gone
        /// </summary>
        /// <returns><see cref="bool"/></returns>
        public bool Hide()
        {
            bool bSuccess = false;

            if (this.View != null)
            {
                // Gone, unlike Invisible, also frees the view's layout space.
                this.View.Visibility = ViewStates.Gone;
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// Checks in the supplied view is effectively the same as this object.  Generally to prevent changing screens
        /// that do NOT need to be
        /// </summary>
        /// <param name="oView"><see cref="IPlatformView"/></param>
        /// <returns><see cref="bool"/></returns>
        public bool SamePlatformView(IPlatformView oView)
        {
            bool bIsSame = false;

            // Any other IPlatformView implementation is never the same as this one.
            if(oView is AndroidView)
            {
                // This compares by reference to the wrapped Android view. Two wrappers with no
                // view set also compare as the same.
                bIsSame = this.View == ((AndroidView)oView).View;
            }

            return bIsSame;
        }
    }
}
