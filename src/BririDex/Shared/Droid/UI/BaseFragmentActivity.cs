/*
 * An abstract Android fragment activity that maps lifecycle callbacks onto overridable screen
 * hooks: OnCreate calls UfInitializeScreen, OnResume awaits UfPopulateScreen, OnPause calls
 * UfPauseScreen and OnDestroy calls UfCleanupScreen. Back presses are throttled, then routed
 * through NavigateUp, which finishes the activity and, for Home or Exit, first restarts the static
 * HomeActivity with ClearTop. For Exit it also sets an extra, and OnCreate finishes any activity
 * started with it. Child fragments register their IDs so that UfRefreshScreen can repopulate the
 * activity and then each registered BaseFragment in turn. The menu callbacks run the base hooks
 * before falling back to the platform.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.OS;
using Android.Support.V4.App;

using BririDex.Shared.Core.UI.UnifiedFramework;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.UI.EventLimiter;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.App;
using BririDex.Shared.Droid.UI.ViewCoordination;


namespace BririDex.Shared.Droid.UI
{
    [Activity(Label="BaseFragmentActivity")]
    public abstract class BaseFragmentActivity : 
        FragmentActivity,
        IUnifiedFrameworkScreen
    {
        /// <summary>
        /// Selects how NavigateUp leaves the screen: Normal only finishes this activity; Home and
        /// Exit also start HomeActivity, and Exit marks that start so it finishes too.
        /// </summary>
        public enum NavigateUpTypeEnum
        {
            Normal,
            Home,
            Exit
        }

        #region Class Constants and Members

        /// <summary>
        /// Intent extra key, written as a boolean by NavigateUp and read in OnCreate.
        /// </summary>
        protected const string IntentFlagExitApplication = "ExitApp";
        /// <summary>
        /// Resource ID value meaning that no action bar menu should be inflated.
        /// </summary>
        protected const int MENU_NONE = 0;
        protected static bool c_bApplicationInitialized = false;
        /// <summary>
        /// Its PlatformNavigation is assigned in OnCreate, so it has no navigation before the
        /// activity is created.
        /// </summary>
        protected ViewCoordinator<CoordinatedViewType> m_oViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
        protected EventLimiter m_oEventLimiter = new EventLimiter();
        /// <summary>
        /// Used only as an identity key into m_oEventLimiter, so back-button timing is tracked
        /// apart from any other keys.
        /// </summary>
        protected object m_oBackHardwareButton = new object();

        #endregion
        
        #region Constructors

        protected BaseFragmentActivity()
        { }

        #endregion


        #region Properties

        /// <summary>
        /// Used by OnBackPressed. OnCreate resets it to Normal before UfInitializeScreen, so a
        /// subclass should set it in that hook or later.
        /// </summary>
        protected NavigateUpTypeEnum NavigateUpType
        {
            get;
            set;
        }

        /// <summary>
        /// When false, back presses are logged and ignored. The activity does not even finish,
        /// because the platform's default back handling is never called.
        /// </summary>
        public bool BackButtonEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Static, so it is shared by every activity deriving from this class. It must be set
        /// before any Home or Exit navigation, since NavigateUp builds its intent from it.
        /// </summary>
        protected static Type HomeActivity
        {
            get;
            set;
        }

        /// <summary>
        /// Null until OnCreate runs, and the register and unregister methods return false while it
        /// is null.
        /// </summary>
        protected List<int> ChildFragmentIDs
        {
            get;
            set;
        }

        #endregion


        #region UfScreen Events

        protected override void OnCreate(Bundle oBundle)
        {
            //  Check for the kill problem - MotoG (Android 4.4.4) first run after upgraded
            BaseApplication oApp = Application as BaseApplication;
            // The activity is killed when the application has not yet initialized its root
            // activity and this activity is not the task root. Finish only schedules the close, so
            // base.OnCreate and the rest of setup still run.
            if (oApp != null)
            {
                if (oApp.IsRootActivityInitialized == false && IsTaskRoot == false)
                {
                    Logger.Trace("[BaseFragmentActivity:OnCreate] KILLING THE ACTIVITY");
                    Finish();
                }
            }

            //  Now create the activity if that wasn't the problem
            base.OnCreate(oBundle);
            Logger.Trace("[BaseFragmentActivity:OnCreate] Type=" + GetType().FullName);

            //  See if the applicaiton needs to go down
            if (Intent.GetBooleanExtra(IntentFlagExitApplication, false) == true)
            {
                // Finish does not stop this method, so the defaults and UfInitializeScreen below
                // still run for an exiting activity.
                Logger.Trace("[BaseFragmentActivity:OnCreate] EXITING THE APPLICATION");
                Finish();
            }

            //  Defaults
            NavigateUpType = NavigateUpTypeEnum.Normal;
            BackButtonEnabled = true;
            // A fresh list on every creation, so fragment registrations never carry over from an
            // earlier instance.
            ChildFragmentIDs = new List<int>();

            //  Event limiter setup
            m_oEventLimiter.IsEventTooSoon(m_oBackHardwareButton);

            //  Initialize screen-based interfaces
            m_oViewCoordinator.PlatformNavigation = new AndroidNavigation() { Activity = this };

            //  Continue with specific screen
            UfInitializeScreen(oBundle);
            Logger.Trace("[BaseFragmentActivity:OnCreate] Complete");
        }

        /// <summary>
        /// Because this is async void, the platform's resume returns before UfPopulateScreen
        /// completes. OnPause can therefore run while population is still awaiting, and exceptions
        /// thrown after the first await are not seen by the caller.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            Logger.Trace("[BaseFragmentActivity:OnResume] Type=" + GetType().FullName);
            await UfPopulateScreen();
        }


        protected override void OnPause()
        {
            base.OnPause();
            Logger.Trace("[BaseFragmentActivity:OnPause] Type=" + GetType().FullName);
            UfPauseScreen();
        }

        protected override void OnStop()
        {
            base.OnStop();
            Logger.Trace("[BaseFragmentActivity:OnStop] Type=" + GetType().FullName);
        }

        protected override void OnDestroy()
        {
            // Cleanup runs before base.OnDestroy, so subclasses still have a live activity while
            // they release resources.
            UfCleanupScreen();
            base.OnDestroy();
            Logger.Trace("[BaseFragmentActivity:OnDestroy] Type=" + GetType().FullName);
        }

        public override void OnBackPressed()
        {
            // The throttle is checked first, so a press that comes too soon is dropped even when
            // the back button is enabled. The platform's default back behaviour is never invoked;
            // NavigateUp decides the outcome.
            if (m_oEventLimiter.IsEventTooSoon(m_oBackHardwareButton) == false)
            {
                if (BackButtonEnabled == true)
                {
                    Logger.Trace("[BaseFragmentActivity:OnBackPressed] NavigateUpType=" + NavigateUpType);
                    //  Override basic base OnBackPressed implementation
                    NavigateUp(NavigateUpType);
                }
                else
                {
                    Logger.Trace("[BaseFragmentActivity:OnBackPressed] DISABLED");
                }
            }
            else
            {
                Logger.Trace("[BaseFragmentActivity:OnBackPressed] Event too soon");
            }
        }

        #endregion


        #region Action bar menu events

        //  We need to ensure that no child activities just claim 
        //  OnCreateOptionsMenu and OnOptionsItemSelected and 
        //  prevent their parent from executing code, so we will 
        //  execute the code before the children.
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Runs the subclass hook first so a menu is inflated even if the subclass overrides
            // this method and returns early.
            int iMenuId = ShowActionBarMenu();
            if (iMenuId != MENU_NONE)
            {
                MenuInflater menuInflater = MenuInflater;
                menuInflater.Inflate(iMenuId, menu);
            }

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Override to return a menu resource ID; the default inflates nothing.
        /// </summary>
        protected virtual int ShowActionBarMenu()
        {
            return MENU_NONE;
        }

        /// <summary>
        /// The default handles nothing, so every selection falls through to the platform's
        /// handling.
        /// </summary>
        protected virtual bool HandleActionBarMenu(int iItemId)
        {
            bool bMenuHandled = false;

            return bMenuHandled;
        }
        
        //  We need to ensure that no child activities just claim 
        //  OnCreateOptionsMenu and OnOptionsItemSelected and 
        //  prevent their parent from executing code, so we will 
        //  execute the code before the children.
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            bool bMenuHandled = HandleActionBarMenu(item.ItemId);

            // A handled item returns true; otherwise the platform's result is returned.
            return bMenuHandled ? bMenuHandled : base.OnOptionsItemSelected(item);
        }

        #endregion


        #region UfScreen Methods

        public virtual void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[BaseFragmentActivity:UfInitializeScreen]");
        }

        /// <summary>
        /// The base body contains no await, so it completes synchronously.
        /// </summary>
        public virtual async Task UfPopulateScreen()
        {
            Logger.Trace("[BaseFragmentActivity:UfPopulateScreen]");
        }

        public virtual void UfPauseScreen()
        {
            Logger.Trace("[BaseFragmentActivity:UfPauseScreen]");
        }

        public virtual void UfCleanupScreen()
        {
            Logger.Trace("[BaseFragmentActivity:UfCleanupScreen]");
        }

        //  Since this the least common denominator, 
        //  we can just refresh all child fragments 
        //  by forwarding the call.
        public virtual async Task UfRefreshScreen()
        {
            // The activity is repopulated before its fragments, so fragments refresh against the
            // activity's new state.
            Logger.Trace("[BaseFragmentActivity:UfRefreshScreen]");
            await UfPopulateScreen();
            await RefreshFragments();
        }

        /// <summary>
        /// A null fragment returns false. Otherwise it registers the fragment's Id, which
        /// RefreshFragments later resolves with FindFragmentById.
        /// </summary>
        public bool RegisterFragmentForRefresh(BaseFragment oFragment)
        {
            bool bSuccess = false;

            if (oFragment != null)
            {
                bSuccess = RegisterFragmentForRefresh(oFragment.Id);
            }

            return bSuccess;
        }

        public bool RegisterFragmentForRefresh(int iFragmentID)
        {
            bool bSuccess = false;

            // Duplicate IDs are rejected. For example, registering ID 5 twice returns true and
            // then false, and the list holds 5 once.
            if (ChildFragmentIDs != null && ChildFragmentIDs.Contains(iFragmentID) == false)
            {
                ChildFragmentIDs.Add(iFragmentID);
                bSuccess = true;
            }

            Logger.Trace("[BaseFragmentActivity:RegisterFragmentForRefresh] iFragmentID=" + iFragmentID);
            Logger.Trace("[BaseFragmentActivity:RegisterFragmentForRefresh] bSuccess=" + bSuccess);
            return bSuccess;
        }
        
        public bool UnregisterFragmentForRefresh(BaseFragment oFragment)
        {
            bool bSuccess = false;

            if (oFragment != null)
            {
                bSuccess = UnregisterFragmentForRefresh(oFragment.Id);
            }

            return bSuccess;
        }
        
        public bool UnregisterFragmentForRefresh(int iFragmentID)
        {
            bool bSuccess = false;

            // Returns false when the list is null or the ID was never registered.
            if (ChildFragmentIDs != null && ChildFragmentIDs.Contains(iFragmentID) == true)
            {
                bSuccess = ChildFragmentIDs.Remove(iFragmentID);
            }

            Logger.Trace("[BaseFragmentActivity:UnregisterFragmentForRefresh] iFragmentID=" + iFragmentID);
            Logger.Trace("[BaseFragmentActivity:UnregisterFragmentForRefresh] bSuccess=" + bSuccess);
            return bSuccess;
        }

        /// <summary>
        /// Passes the live ChildFragmentIDs list, so the enumeration rule in the overload applies
        /// to it.
        /// </summary>
        protected virtual async Task<bool> RefreshFragments()
        {
            return await RefreshFragments(ChildFragmentIDs);
        }

        protected virtual async Task<bool> RefreshFragments(List<int> oFragmentIDs)
        {
            // Registering or unregistering from inside UfRefreshForm modifies this list during
            // enumeration and throws InvalidOperationException. Ids with no fragment, or with a
            // fragment that is not a BaseFragment, are skipped. The result is always true.
            foreach (int iFragmentID in oFragmentIDs)
            {
                // IDs are resolved on each refresh, so whichever fragment currently holds the ID
                // is refreshed. Refreshes run in list order, each awaited before the next starts.
                Android.Support.V4.App.Fragment oFragment = SupportFragmentManager.FindFragmentById(iFragmentID);
                if (oFragment != null && 
                    oFragment is BaseFragment)
                {
                    await ((BaseFragment)oFragment).UfRefreshForm();
                }
            }

            return true;
        }
        #endregion


        #region Activity Events Handling

        /// <summary>
        /// Intended as an EditorAction handler. Handled is left false so default editor processing
        /// continues, and only the Go action hides the keyboard and calls KeyboardGo.
        /// </summary>
        protected void HandleEditorAction(object sender, Android.Widget.TextView.EditorActionEventArgs e)
        {
            Logger.Trace("[BaseFragmentActivity:HandleEditorAction] e.ActionId=" + e.ActionId);
            e.Handled = false;
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Go)
            {
                Logger.Trace("[BaseFragmentActivity:HandleEditorAction] Send!");
                // The sender is expected to be an EditText, since its window token is read without
                // a null check.
                EditText oEditor = sender as EditText;
                InputMethodManager oInputManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
                oInputManager.HideSoftInputFromWindow(oEditor.WindowToken, HideSoftInputFlags.None);
                
                KeyboardGo(oEditor);
            }
        }

        /// <summary>
        /// Hook for subclasses to act when the Go key is pressed; the keyboard is already hidden by
        /// then.
        /// </summary>
        protected virtual void KeyboardGo(View oView)
        {
            Logger.Trace("[BaseFragmentActivity:KeyboardGo]");
        }

        protected void NavigateDown(Type oActivityType)
        {
            NavigateDown(oActivityType, null);
        }

        /// <summary>
        /// When a parameter is given, it is attached under the extra key "parameter" for the
        /// started activity to read.
        /// </summary>
        private void NavigateDown(Type oActivityType, IParcelable oParameter)
        {
            Intent oIntent = new Intent(this, oActivityType);
            if (oParameter != null)
            {
                oIntent.PutExtra("parameter", oParameter);
            }

            //  We always expect a result from navigate down
            StartActivityForResult(oIntent, 0);
        }

        public void NavigateExit()
        {
            NavigateUp(NavigateUpTypeEnum.Exit);
        }

        public void NavigateUp()
        {
            NavigateUp(NavigateUpTypeEnum.Normal);
        }

        /// <summary>
        /// Every type ends by finishing this activity, so Normal simply returns to whatever is
        /// below it in the stack.
        /// </summary>
        public void NavigateUp(NavigateUpTypeEnum eNavigateUpType)
        {
            Logger.Trace("[BaseFragmentActivity:NavigateUp] eNavigateUpType=" + eNavigateUpType);
            
            if (eNavigateUpType == NavigateUpTypeEnum.Home || 
                eNavigateUpType == NavigateUpTypeEnum.Exit)
            {
                Intent oIntent = new Intent(ApplicationContext, HomeActivity);

                // ClearTop makes an existing HomeActivity instance in the task come to the front,
                // removing the activities above it.
                oIntent.AddFlags(ActivityFlags.ClearTop);

                // The extra is true only for Exit, and the restarted home screen's OnCreate then
                // finishes it.
                oIntent.PutExtra(IntentFlagExitApplication, (eNavigateUpType == NavigateUpTypeEnum.Exit));

                StartActivity(oIntent);
            }
            Finish();
        }

        #endregion
    
        #region Display support

        /// <summary>
        /// Null parts are shown as "Unknown". For example, ("Timeout", null) produces "Message:
        /// Timeout", a blank line, then "Id:Unknown".
        /// </summary>
        protected void ShowErrorAlert(string sErrorMessage, string sErrorCode)
        {
            string sTitle = "Error";

            StringBuilder oMessage = new StringBuilder("Message: ");
            if (sErrorMessage != null) { oMessage.Append(sErrorMessage); }
            else { oMessage.Append("Unknown"); }
            oMessage.Append("\n\n");
            
            oMessage.Append("Id:");
            if (sErrorCode != null) { oMessage.Append(sErrorCode); }
            else { oMessage.Append("Unknown"); }

            ShowAlert(sTitle, oMessage.ToString());
        }

        /// <summary>
        /// The dialog cannot be cancelled with back or an outside tap; only the OK button, which
        /// does nothing else, dismisses it.
        /// </summary>
        protected void ShowAlert(string sTitle, string sMessage)
        {
            AlertDialog.Builder oBuilder = new AlertDialog.Builder(this);
            oBuilder
                .SetTitle(sTitle)
                .SetMessage(sMessage)
                .SetCancelable(false)
                .SetPositiveButton("OK", delegate { return; });
            AlertDialog oAlert = oBuilder.Create();
            oAlert.Show();
        }

        #endregion

        #region View helpers

        /// <summary>
        /// Returns a new instance on each call; override it to supply different helper behaviour to
        /// the view helpers below.
        /// </summary>
        protected virtual BaseUiUtilities GetUtilities()
        {
            return new BaseUiUtilities();
        }

        protected string GetTextViewValue(int iResourceID, string sDefault)
        {
            // Takes the first child of the content frame, which is the root of the layout set on
            // this activity, so a layout must already be set.
            View oParentView = ((ViewGroup)FindViewById(Android.Resource.Id.Content)).GetChildAt(0);
            return GetUtilities().GetTextViewValue(oParentView, iResourceID, sDefault);
        }

        protected bool SetTextViewValue(int iResourceID, string sValue)
        {
            View oParentView = ((ViewGroup)FindViewById(Android.Resource.Id.Content)).GetChildAt(0);
            return GetUtilities().SetTextViewValue(oParentView, iResourceID, sValue);
        }

        protected int ClearEditTextValues(ViewGroup oRootView)
        {
            return GetUtilities().ClearEditTextValues(oRootView);
        }

        protected bool HideKeyboard()
        {
            return GetUtilities().HideKeyboard(this);
        }

        #endregion
    }
}
