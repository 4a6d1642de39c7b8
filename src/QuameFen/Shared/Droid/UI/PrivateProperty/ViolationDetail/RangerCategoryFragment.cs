/*
 * Shows a fixed list of violation-detail categories in a ListView and sends a tapped category
 * either to a fragment shown beside the list or to a separate activity. UfPrepareForm inflates the
 * layout, UfInitializeForm attaches the click handler, and UfPopulateForm fills the list once and,
 * on tablets, selects the first row automatically. PopulateList builds the adapter rows and
 * m_oDisplayedOptions together, so a row position can be used as an index into the option list.
 * GetActivityType and GetFragment return null here, so a selection opens nothing unless a subclass
 * overrides them.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using Shared.Droid;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail
{
    public class RangerCategoryFragment : BaseFragment
    {
        /// <summary>
        /// These keys are shared by CreateListItem and the SimpleAdapter "from" array; each one
        /// links a dictionary value to a view in the row layout.
        /// </summary>
        protected const string LIST_ADAPTER_IMAGE = "img1";
        protected const string LIST_ADAPTER_TEXT_LINE_1 = "txt1";
        protected const string LIST_ADAPTER_TEXT_LINE_2 = "txt2";

        /// <summary>
        /// Runs parallel to the adapter rows: entry i is the ListOption for row i.
        /// ListItemSelectedHandler depends on this when it turns a click position into an option.
        /// </summary>
        protected List<ListOption> m_oDisplayedOptions = new List<ListOption>();

        public RangerCategoryFragment()
        {

        }

        /// <summary>
        /// Reset to false in UfInitializeForm and set to true at the end of UfPopulateForm.
        /// Repeated populate calls therefore neither rebuild the list nor repeat the tablet
        /// auto-selection until the form is initialized again.
        /// </summary>
        protected bool ListInitialized { get; set; }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer,
            Bundle oBundle)
        {
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):UfPrepareForm]");
            // Passing false leaves attaching the inflated view to the caller.
            return oInflater.Inflate(Resource.Layout.ranger_shared_category_fragment, oContainer, false);
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):UfInitializeForm]");
            this.ListInitialized = false;
            // If the list is not found in the fragment's view, no click handler is attached and
            // taps do nothing.
            ListView oListView = this.View.FindViewById<ListView>(Resource.Id.ranger_shared_category_fragment_list);
            if (oListView != null)
            {
                oListView.ItemClick +=
                    (sender, e) =>
                    {
                        // Clicks that EventLimiter.IsEventTooSoon reports for this list are
                        // dropped. Other clicks pass the row position to ListItemSelectedHandler.
                        if (!EventLimiter.IsEventTooSoon(oListView))
                        {
                            Logger.Trace("[RangerCategoryFragment(ViolationDetail):UfInitializeForm:ItemClick] Position=" + e.Position);
                            this.ListItemSelectedHandler(e.Position);
                        }
                    };
            }
        }

        public async override Task UfPopulateForm()
        {
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):UfPopulateForm]");
            if (!ListInitialized)
            {
                PatrolModel oPatrolModel = new PatrolModel();
                // A null patrol gives bHasPatrol false; the flag is passed to PopulateList as
                // bShowPatrolItems.
                var oCurrentPatrol = await oPatrolModel.GetPatrol();
                bool bHasPatrol = oCurrentPatrol != null;
                Logger.Trace("[RangerCategoryFragment(ViolationDetail):UfPopulateForm] bHasPatrol=" + bHasPatrol);
                this.PopulateList(bHasPatrol);
                var bIsTablet = this.Resources.GetBoolean(Resource.Boolean.is_tablet);
                Logger.Trace("[RangerCategoryFragment(ViolationDetail):UfInitializeForm:ItemClick] bIsTablet=" + bIsTablet);
                // On tablets, row 0 (Pictures, in PopulateList's order) is selected at once
                // without a tap.
                if (bIsTablet)
                {
                    Logger.Trace("[RangerCategoryFragment(ViolationDetail):UfInitializeForm:ItemClick] bIsTablet=" + bIsTablet);
                    this.ListItemSelectedHandler(0);
                }
                // Set only after population finishes, so if GetPatrol throws, the flag stays false
                // and the next call tries again.
                this.ListInitialized = true;
            }
        }

        protected void ListItemSelectedHandler(int iIndex)
        {
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):ListItemSelectedHandler] iIndex=" + iIndex);
            // Out-of-range positions are ignored. With the six rows PopulateList adds, index 6 or
            // -1 does nothing.
            if (iIndex >= 0 && iIndex < m_oDisplayedOptions.Count)
            {
                var eSelectedListOption = m_oDisplayedOptions[iIndex];
                Logger.Trace("[RangerCategoryFragment(ViolationDetail):ListItemSelectedHandler] eSelectedListOption=" + eSelectedListOption);
                var bIsTablet = this.Resources.GetBoolean(Resource.Boolean.is_tablet);
                Logger.Trace("[RangerCategoryFragment(ViolationDetail):ListItemSelectedHandler] bIsTablet=" + bIsTablet);

                // Whether the hosting activity has this container decides the mode. If the
                // container is found, the option's fragment replaces the container's content; if
                // it is missing, the option's activity is started instead.
                FrameLayout oContainer = Activity.FindViewById<FrameLayout>(Resource.Id.ranger_pp_violationdetail_category_activity_fragment_container);
                if (oContainer == null)
                {
                    Logger.Trace("[RangerCategoryFragment(ViolationDetail):ListItemSelectedHandler] >>> CONTAINER IS NULL");
                }
                else
                {
                    Logger.Trace("[RangerCategoryFragment(ViolationDetail):ListItemSelectedHandler] >>> CONTAINER IS FOUND!!!!!!!");
                }
                Fragment oFragment = null;

                Type oActivityType = null;
                if (oContainer == null)
                {
                    oActivityType = this.GetActivityType(eSelectedListOption);
                }
                else
                {
                    oFragment = this.GetFragment(eSelectedListOption);
                }

                // At most one of oFragment and oActivityType can be non-null, because only one of
                // the two getters is called.
                if (oFragment != null)
                {
                    var oFragmentTransaction = Activity.SupportFragmentManager.BeginTransaction();
                    oFragmentTransaction.Replace(Resource.Id.ranger_pp_violationdetail_category_activity_fragment_container, oFragment);
                    // Replace removes whatever fragment the container held, so each new selection
                    // swaps the detail shown.
                    oFragmentTransaction.Commit();
                }

                if (oActivityType != null)
                {
                    this.Activity.StartActivity(oActivityType);
                }
            }
        }

        /// <summary>
        /// Returns null here, so no activity is started; a subclass maps the option to an activity
        /// type for the single-pane case.
        /// </summary>
        protected virtual Type GetActivityType(ListOption eSelectedListOption)
        {
            Type oType = null;
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):GetActivityType] WARNING - OVERRIDE IN DESCENDANT");
            return oType;
        }

        /// <summary>
        /// Returns null here, so the container is left unchanged; a subclass supplies the detail
        /// fragment for the two-pane case.
        /// </summary>
        protected virtual Fragment GetFragment(ListOption eSelectedListOption)
        {
            Fragment oFragment = null;
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):GetFragment] eSelectedListOption=" + eSelectedListOption);
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):GetFragment] WARNING - OVERRIDE IN DESCENDANT");
            return oFragment;
        }

        protected IDictionary<string, object> CreateListItem(int iImageResource, string sLine1, string sLine2)
        {
            // Uses a JavaDictionary so that the Java-side SimpleAdapter can read the values under
            // the three keys.
            IDictionary<string, object> oDictionary = new Android.Runtime.JavaDictionary<string, object>();
            oDictionary.Add(LIST_ADAPTER_IMAGE, iImageResource);
            oDictionary.Add(LIST_ADAPTER_TEXT_LINE_1, sLine1);
            oDictionary.Add(LIST_ADAPTER_TEXT_LINE_2, sLine2);
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):CreateTwoLineItem] oDictionary=" + oDictionary);
            return oDictionary;
        }

        protected void PopulateList(bool bShowPatrolItems)
        {
            Logger.Trace("[RangerCategoryFragment(ViolationDetail):PopulateList] bShowPatrolItems=" + bShowPatrolItems);
            using (Android.Runtime.JavaList<IDictionary<string, object>> oData = new Android.Runtime.JavaList<IDictionary<string, object>>())
            {
                // Cleared first so that repopulating does not append a second set of options and
                // shift the position-to-option mapping.
                this.m_oDisplayedOptions.Clear();

                // Each row is added together with its ListOption to keep the positions aligned.
                // The resulting order is Pictures 0, Signature 1, TowStatus 2, ViolationLocation
                // 3, ViolationSummary 4, ViolationStatus 5.
                oData.Add(CreateListItem(Resource.Drawable.ic_action_view_as_list, "Pictures", "Photos of the violation"));
                this.m_oDisplayedOptions.Add(ListOption.Pictures);

                oData.Add(CreateListItem(Resource.Drawable.ic_action_view_as_list, base.GetString(Resource.String.ranger_pp_violation_signature_label), "Approval signature for the violation"));
                this.m_oDisplayedOptions.Add(ListOption.Signature);

                oData.Add(CreateListItem(Resource.Drawable.ic_action_view_as_list, base.GetString(Resource.String.ranger_pp_violation_tow_status_label), "Towing status of the violation"));
                this.m_oDisplayedOptions.Add(ListOption.TowStatus);

                oData.Add(CreateListItem(Resource.Drawable.ic_action_view_as_list, "Violation Location", "Location of the violation"));
                this.m_oDisplayedOptions.Add(ListOption.ViolationLocation);

                oData.Add(CreateListItem(Resource.Drawable.ic_action_view_as_list, base.GetString(Resource.String.ranger_pp_violation_violation_summary_label), "Details of the violation"));
                this.m_oDisplayedOptions.Add(ListOption.ViolationSummary);

                oData.Add(CreateListItem(Resource.Drawable.ic_action_view_as_list, base.GetString(Resource.String.ranger_pp_violation_violation_status_label), "Status of the violation"));
                this.m_oDisplayedOptions.Add(ListOption.ViolationStatus);
                Logger.Trace("[RangerCategoryFragment(ViolationDetail):PopulateList] oData=" + oData);

                // The "from" keys pair with the view ids by position: img1 goes to image1, txt1 to
                // text_line1 and txt2 to text_line2.
                SimpleAdapter oListAdapter =
                    new SimpleAdapter(this.Activity, oData, Resource.Layout.ranger_shared_category_fragment_list_listitem,
                        new String[] { LIST_ADAPTER_IMAGE, LIST_ADAPTER_TEXT_LINE_1, LIST_ADAPTER_TEXT_LINE_2 },
                        new int[] { Resource.Id.ranger_shared_category_fragment_item_listitem_image1, Resource.Id.ranger_shared_category_fragment_item_listitem_text_line1, Resource.Id.ranger_shared_category_fragment_item_listitem_text_line2 });

                // The list is looked up through the activity, not the fragment's view; if it is
                // not found, no adapter is set and the list shows no rows.
                ListView oListView = this.Activity.FindViewById<ListView>(Resource.Id.ranger_shared_category_fragment_list);

                if (oListView != null)
                {
                    Logger.Trace("[RangerCategoryFragment(ViolationDetail):PopulateList] Set Adapater");
                    oListView.Adapter = oListAdapter;
                }
            }
        }

        /// <summary>
        /// Values run from 0 upward in declared order. The displayed order comes from PopulateList,
        /// not from these values.
        /// </summary>
        protected enum ListOption
        {
            ConditionItems = 0,
            Description,
            Notes,
            Pictures,
            Signature,
            TowStatus,
            ViolationLocation,
            ViolationStatus,
            ViolationSummary
        }
    }
}
