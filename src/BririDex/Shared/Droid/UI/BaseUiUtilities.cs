/*
 * Reads and writes TextView text by resource id, recursively empties every EditText in a view
 * tree, and hides the soft keyboard for an activity's focused view. The methods keep no state and
 * do not depend on each other, so they can be called in any order. The constructor only writes a
 * trace line.
 */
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
            // Starts at the caller's default, so when no TextView with that id exists the method
            // returns sDefault instead of failing.
            string sResult = sDefault;
            TextView tv = oRootView.FindViewById<TextView>(iResourceID);
            if (tv != null) {
                sResult = tv.Text;
            }
            return sResult;
        }
        /// <summary>
        /// SetTextViewValue
        /// </summary>
        public bool SetTextViewValue(View oRootView, int iResourceID, string sValue) {
            bool bResult = false;
            TextView tv = oRootView.FindViewById<TextView>(iResourceID);
            // Returns false when no TextView with that id exists under oRootView, so the caller
            // can tell that the value was not written.
            if (tv != null) {
                tv.Text = sValue;
                bResult = true;
            }
            return bResult;
        }
        /// <summary>
        /// ClearEditTextValues
        /// </summary>
        public int ClearEditTextValues(ViewGroup oRootView) {
            int iResult = 0;
            if (oRootView != null) {
                // Walks only the direct children; nested ViewGroups go through the recursive call
                // below, so the count covers the whole subtree. Example: one EditText plus a
                // LinearLayout holding two more EditTexts returns 3.
                for (int i = 0; i < oRootView.ChildCount; i++) {
                    View oView = oRootView.GetChildAt(i);
                    if (oView != null) {
                        // EditText is tested before ViewGroup, so a matching view is cleared once
                        // and its children, if any, are not visited.
                        if (oView is EditText) {
                            ((EditText)oView).Text = string.Empty;
                            ++iResult;
                        } else if (oView is ViewGroup) {
                            iResult += ClearEditTextValues((ViewGroup)oView);
                        }
                    }
                }
            }
            return iResult;
        }
        /// <summary>
        /// HideKeyboard
        /// </summary>
        public bool HideKeyboard(Activity oActivity) {
            bool bResult = false;
            if (oActivity != null) {
                // Without a focused view there is no window token to pass, so the method returns
                // false and leaves the keyboard alone.
                View oView = oActivity.CurrentFocus;
                if (oView != null) {
                    // Clears focus first so that the field no longer holds focus once the keyboard
                    // is gone.
                    oView.ClearFocus();
                    InputMethodManager inputMethodManager =
                        (InputMethodManager)oActivity.GetSystemService(Activity.InputMethodService);
                    // The result is whatever HideSoftInputFromWindow reports.
                    bResult = inputMethodManager.HideSoftInputFromWindow(oView.WindowToken, HideSoftInputFlags.None);
                }
            }
            return bResult;
        }
        #endregion Methods
    }
}
