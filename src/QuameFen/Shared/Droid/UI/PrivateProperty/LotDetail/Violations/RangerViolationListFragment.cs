/*
 * Lists the violations of a lot and opens one when it is tapped. The constructor creates a
 * ViewCoordinator. UfInitializeForm registers the list as the Content group and the loading
 * indicator as the Activity group, then attaches the item-click handler. UfPopulateForm switches
 * between those two groups, so it depends on UfInitializeForm having registered them first. While
 * the indicator shows, it loads violations through ViolationModel, binds a new
 * ViolationListAdapter and clears the selected violation. Tapping a row stores it as the selected
 * violation and starts RangerCategoryActivity, which reads a violation through
 * ViolationModel.GetViolation for its title. The action bar add item opens
 * RangerViolationAddActivity.
 */
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


using BririDex.Shared.Droid;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Droid.UI.Common;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.Violations
{
    /// <summary>
    /// A fragment representing a list of Violations within a Lot.
    /// </summary>
    public class RangerViolationListFragment 
        :
        BaseFragment
    {
        /// <summary>
        /// Adapter for list of Violation Items in the list view
        /// </summary>
        public class ViolationListAdapter 
            :
            BaseListCollectionAdapter<Violation>
        {
            /// <summary>
            /// Built with a null argument and used only to turn a status code into display text,
            /// falling back to the raw code.
            /// </summary>
            protected PPViolationStatusCodeTable PPViolationStatusCodeTable { get; set; } = new PPViolationStatusCodeTable(null);

            public ViolationListAdapter()
            {
            }

            /// <summary>
            /// Every row reports the same view type: the row layout resource id. The list therefore
            /// has a single kind of row.
            /// </summary>
            public override int GetItemViewType(int position)
            {
                return global::Shared.Droid.Resource.Layout.ranger_pp_lotdetail_violations_list_fragment_listitem;
            }

            /// <summary>
            /// Fills the row view it is given and returns that same view. If there is no item at
            /// the position, the view is returned unchanged.
            /// </summary>
            public override View PopulateView(int iPosition, View oView, ViewGroup parent)
            {
                Logger.Trace($"[RangerViolationListFragment:ViolationListAdapter:PopulateView] iPosition={iPosition}");
                var oItem = this[iPosition];
                if (oItem != null)
                {
                    Logger.Trace($"[RangerViolationListFragment:ViolationListAdapter:PopulateView] oItem={oItem}");

                    // Header
                    var oView1 = oView.FindViewById<TextView>(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_violations_list_fragment_listitem_text_line1);
                    if (oView1 != null)
                    {
                        // The first line falls back to "No Vehicle Description" when the vehicle
                        // has nothing to format.
                        var line1 = oItem.GetFormattedVehicleDescription("No Vehicle Description");

                        string line2 = null;
                        // An empty-string fallback is requested, so the check below treats a null
                        // or empty plate alike as "no plate".
                        var licenseplate = oItem.GetFormattedLicensePlate(string.Empty);
                        if (licenseplate != null && licenseplate.Length > 0)
                        {
                            line2 = $"Plate: {licenseplate}";
                        }
                        // Because += on a null string treats it as empty, a VIN-only row becomes
                        // "VIN: X1" with no leading gap. With a plate "ABC123" as well, the row
                        // becomes "Plate: ABC123  VIN: X1".
                        if ((oItem.Vin != null) && (oItem.Vin.Length > 0))
                        {
                            if (line2 != null)
                            {
                                line2 += "  ";
                            }
                            line2 += $"VIN: {oItem.Vin}";
                        }
                        // line2 stays null only when there is neither a plate nor a VIN.
                        if (line2 == null)
                        {
                            line2 = "No Plate or VIN";
                        }

                        // Both lines go into one TextView, separated by a newline, so the row
                        // layout shows them stacked.
                        var line = $"{line1}\n{line2}";
                        oView1.Text = line;
                    }

                    // Description
                    oView1 = oView.FindViewById<TextView>(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_violations_list_fragment_listitem_text_line2);
                    if (oView1 != null)
                    {
                        oView1.Text = oItem.ViolationDescription.ForceString();
                    }

                    // Status
                    oView1 = oView.FindViewById<TextView>(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_violations_list_fragment_listitem_text_line3);
                    if (oView1 != null)
                    {
                        // MatchCodeGetDisplay returning null means the code table has no match, so
                        // the raw status code is shown instead.
                        var status = PPViolationStatusCodeTable.MatchCodeGetDisplay(oItem.Status) ?? oItem.Status;
                        oView1.Text = $"Status: {status.ForceString()}";
                    }

                    // ID
                    oView1 = oView.FindViewById<TextView>(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_violations_list_fragment_listitem_text_line4);
                    if (oView1 != null)
                    {
                        string id = null;
                        // Offline violations get "Not Available" instead of their ViolationID.
                        if (!oItem.IsOfflineViolation())
                        {
                            id = oItem.ViolationID.ToString();
                        }
                        else
                        {
                            id = "Not Available";
                        }
                        oView1.Text = $"Violation ID: {id.ForceString()}";
                    }
                }
                Logger.Trace($"[RangerViolationListFragment:ViolationListAdapter:PopulateView] Done");

                return (oView);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RangerViolationListFragment()
        {
            Logger.Trace("[RangerViolationListFragment:ListFragment]");

            // Created here so that it already exists when UfInitializeForm registers view groups
            // and sets navigation on it.
            ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
        }

        /// <summary>
        /// View Coordinator for the Fragment
        /// </summary>
        protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }

        /// <summary>
        /// Prepare the form for popluation
        /// </summary>
        /// <returns>view built</returns>
        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Android.OS.Bundle oBundle)
        {
            Logger.Trace("[RangerViolationListFragment:UfPrepareForm]");
            return (oInflater.Inflate(global::Shared.Droid.Resource.Layout.ranger_pp_lotdetail_violations_list_fragment, oContainer, false));
        }

        /// <summary>
        /// Initialize the form before population
        /// </summary>
        public override void UfInitializeForm(View view, Android.OS.Bundle savedInstanceState)
        {
            Logger.Trace("[RangerViolationListFragment:UfInitializeForm]");

            // Allocate and update the form.
            var builder = new RangerActivityIndicatorBuilder(View);
            builder.SetTopLabel("Loading")
                .SetBottomLabel("Please Wait...");

            // The hosting activity is cast directly, so a host that is not a BaseFragmentActivity
            // throws InvalidCastException here.
            ViewCoordinator.PlatformNavigation = new AndroidNavigation() { Activity = (BaseFragmentActivity)Activity };
            // The list and the indicator sit in separate groups, so ShowGroup can switch between
            // loading and content. Content is shown first.
            ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content,
                                                                                            new AndroidView() { View = View.FindViewById(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_violations_list_fragment_list) }, true));
            ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity,
                                                                                            new AndroidView() { View = View.FindViewById(global::Shared.Droid.Resource.Id.ranger_shared_activityindicator_main) }, false));

            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            // A tap selects the violation and opens its detail hub.
            var oListView = View.FindViewById<ListView>(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_violations_list_fragment_list);
            if (oListView != null)
            {
                // The handler is attached once, here, and reads the list's adapter at tap time, so
                // it works with whichever adapter the latest population bound.
                oListView.ItemClick += async (sender, e) =>
                {
                    // Before the first population the adapter is unset, so the conditional access
                    // yields null and the tap is ignored.
                    var oItem = (oListView.Adapter as ViolationListAdapter)?[e.Position];
                    // Taps that EventLimiter.IsEventTooSoon reports for this list view are
                    // dropped.
                    if ((oItem != null) && !EventLimiter.IsEventTooSoon(oListView))
                    {
                        Logger.Trace("[RangerViolationListFragment:UfInitializeForm:ItemClick] Position=" + e.Position);
                        // Awaited before StartActivity so that storing the selection finishes
                        // before the detail hub starts.
                        await new ViolationModel().SetSelectedViolation(oItem);
                        Activity.StartActivity(typeof(QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.RangerCategoryActivity));
                    }
                };
            }
        }

        /// <summary>
        /// Populate the data for the form
        /// </summary>
        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerViolationListFragment:UfPopulateForm]");
            // The indicator shows for the whole database load and adapter bind.
            ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);

            // Load Items from database to populate the list
            var oModel = new ViolationModel();
            List<Violation> oItems = await oModel.GetViolations();

            // View is checked for null, since the fragment's view may be gone by the time the
            // awaited load returns. In that case nothing is bound.
            var listView = View == null ? null : View.FindViewById<ListView>(global::Shared.Droid.Resource.Id.ranger_pp_lotdetail_violations_list_fragment_list);
            if (listView != null)
            {
                // Prepare the user interface for the list view
                var oAdapter = new ViolationListAdapter()
                {
                    AdapterData = oItems,
                    AdapterContext = Activity,
                };
                listView.Adapter = oAdapter;
            }

            // Clear the current violation
            await oModel.ClearSelectedViolation();
            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
        }

        /// <summary>
        /// Show that we have an action bar menu.
        /// </summary>
        protected override bool HasActionBarMenu()
        {
            // Returning true makes the base fragment use GetActionBarMenu and HandleActionBarMenu
            // for this screen.
            return (true);
        }

        /// <summary>
        /// Get the menu id for this fragment
        /// </summary>
        protected override int GetActionBarMenu()
        {
            // The add menu resource, whose new item is handled in HandleActionBarMenu.
            return (global::Shared.Droid.Resource.Menu.ranger_menu_add);
        }

        /// <summary>
        /// Handle menu item selection for Action Bar
        /// </summary>
        protected override bool HandleActionBarMenu(IMenuItem oItem)
        {
            bool bHandled = false;

            Logger.Trace("[RangerViolationListFragment:HandleActionBarMenu]");

            // Only the new item is handled here. Any other item returns false.
            if (oItem.ItemId == global::Shared.Droid.Resource.Id.ranger_menu_item_new)
            {
                Logger.Trace("[RangerViolationListFragment:HandleActionBarMenu] Add Violation");
                // Opens the add-violation screen. The list reloads only through a later
                // UfPopulateForm call.
                Activity.StartActivity(typeof(RangerViolationAddActivity));
                bHandled = true;
            }

            return (bHandled);
        }
    }
}
