namespace BririDex.Shared.Droid.UI {
    using BririDex.Shared.Core.Diagnostics;
    using Android.App;
    using Android.Content;
    using Android.Locations;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;

    /// <summary>
    /// BaseUiUtilities
    /// </summary>
    public class BaseUiUtilities {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public BaseUiUtilities() {
            Logger.Trace("[BaseUiUtilities:BaseUiUtilities]");
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// GetTextViewValue
        /// </summary>
        public string GetTextViewValue(View oRootView, int iResourceID, string sDefault) {
            // Returns sDefault when no TextView with this ID is under oRootView.
            string sResultV = sDefault;
            TextView tv = oRootView.FindViewById<TextView>(iResourceID);
            if (tv != null) {
                sResultV = tv.Text;
            }
            return sResultV;
        }
        /// <summary>
        /// SetTextViewValue
        /// </summary>
        public bool SetTextViewValue(View oRootView, int iResourceID, string sValue) {
            // Returns false when the ID is not found, so the caller can tell that nothing was set.
            bool bResultV = false;
            TextView tv = oRootView.FindViewById<TextView>(iResourceID);
            if (tv != null) {
                tv.Text = sValue;
                bResultV = true;
            }
            return bResultV;
        }
        /// <summary>
        /// ClearEditTextValues
        /// </summary>
        public int ClearEditTextValues(ViewGroup oRootView) {
            // Walks the view tree depth-first and clears every EditText at any depth. Returns how
            // many were cleared, or 0 for a null root.
            int iResultV = 0;
            if (oRootView != null) {
                for (int i = 0; i < oRootView.ChildCount; i++) {
                    View oView = oRootView.GetChildAt(i);
                    if (oView != null) {
                        if (oView is EditText) {
                            ((EditText)oView).Text = string.Empty;
                            ++iResultV;
                        } else if (oView is ViewGroup) {
                            iResultV += ClearEditTextValues((ViewGroup)oView);
                        }
                    }
                }
            }
            return iResultV;
        }
        /// <summary>
        /// HideKeyboard
        /// </summary>
        public bool HideKeyboard(Activity oActivity) {
            bool bResultV = false;
            if (oActivity != null) {
                // Hiding the keyboard needs the window token of the focused view. With nothing
                // focused, nothing happens and the result is false.
                View oView = oActivity.CurrentFocus;
                if (oView != null) {
                    // Focus is cleared first so the field does not stay focused once the keyboard
                    // is gone.
                    oView.ClearFocus();
                    InputMethodManager inputMethodManager =
                        (InputMethodManager)oActivity.GetSystemService(Activity.InputMethodService);
                    bResultV = inputMethodManager.HideSoftInputFromWindow(oView.WindowToken, 0);
                }
            }
            return bResultV;
        }
        #endregion Methods
    }
}
