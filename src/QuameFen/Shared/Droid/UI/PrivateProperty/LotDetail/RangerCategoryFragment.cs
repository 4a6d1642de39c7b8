/*
 * Shows a list of lot-detail categories and opens the one the user picks, either as a fragment
 * inside a container on the hosting activity or as a separate activity when that container is not
 * found. UfPrepareForm inflates the layout, UfInitializeForm hooks list clicks, and UfPopulateForm
 * asks PatrolModel for a patrol before rebuilding the list through PopulateList. On tablets it
 * also selects the first row once. PopulateList keeps m_oDisplayedOptions in the same order as the
 * adapter rows, so ListItemSelectedHandler can turn a clicked position back into a ListOption.
 * GetActivityType and GetFragment are virtual, so a subclass can change what each option opens.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.LotSummary;
using QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolAssignment;
using QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolStatus;
using QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.PatrolSummary;
using QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.Violations;
using QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.ViolationTypes;
using Fragment = Android.Support.V4.App.Fragment;
using Resource = global::Shared.Droid.Resource;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail
{  
    public class RangerCategoryFragment : BaseFragment
    {
        /// <summary>
        /// Names each category a row can stand for. Rows are mapped to these values through
        /// m_oDisplayedOptions, never through the enum's numeric value, so the declaration order
        /// does not matter.
        /// </summary>
        protected enum ListOption
        {
            PatrolAssignment,
            LotSummary,
            PatrolStatus,
            PatrolSummary,
            Violations,
            ViolationTypes,
            Contacts,
            Location,
        }

        /// <summary>
        /// These keys tie CreateListItem to the SimpleAdapter's from array in PopulateList. A key
        /// that differs between the two leaves its view unbound.
        /// </summary>
        protected const string LIST_ADAPTER_IMAGE    = "img1";
        protected const string LIST_ADAPTER_TEXT_LINE_1 = "txt1";
        protected const string LIST_ADAPTER_TEXT_LINE_2 = "txt2";

        /// <summary>
        /// Parallel to the adapter rows: entry i is the option for list position i. PopulateList
        /// clears and refills it together with the row data, so the two lists always have the same
        /// length and order.
        /// </summary>
        protected List<ListOption> m_oDisplayedOptions = new List<ListOption>();

        /// <summary>
        /// Set to false by UfInitializeForm and to true at the end of UfPopulateForm. Because of
        /// this, the tablet auto-selection happens only on the first populate after the form is
        /// initialized.
        /// </summary>
        protected bool ListInitialized { get; set; }
      
        public RangerCategoryFragment()
        {
        }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerCategoryFragment:UfPrepareForm]");
            // attachToRoot is false because the inflated view is returned to the caller, which
            // attaches it.
            View oMainView = oInflater.Inflate(Resource.Layout.ranger_pp_lotdetail_category_fragment, oContainer, false);
            return oMainView;
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerCategoryFragment:UfInitializeForm]");

            ListInitialized = false;

            // Looked up through the fragment's View property. If the list is not there, no click
            // handler is attached and taps do nothing.
            var oListView = View.FindViewById<ListView>(Resource.Id.ranger_pp_lotdetail_category_fragment_list);

            if (oListView != null)
            {
                oListView.ItemClick += (sender, e) =>
                    {
                        // Clicks that EventLimiter reports as too soon for this list view are
                        // ignored, so they never reach the selection handler.
                        if (!(EventLimiter.IsEventTooSoon(oListView)))
                        {
                            Logger.Trace("[RangerCategoryFragment:UfInitializeForm:ItemClick] Position=" + e.Position);
                            ListItemSelectedHandler(e.Position);
                        }
                    };
            }
        }

        public override async System.Threading.Tasks.Task UfPopulateForm()
        {
            Logger.Trace("[RangerCategoryFragment:UfPopulateForm]");

            var oPatrolModel = new PatrolModel();
            // A null patrol means there is no patrol, and PopulateList then leaves out the Patrol
            // Status and Patrol Summary rows.
            var oPatrol = await oPatrolModel.GetPatrol();

            bool bHasPatrol = oPatrol != null;
            Logger.Trace("[RangerCategoryFragment:UfPopulateForm] bHasPatrol=" + bHasPatrol);

            PopulateList(bHasPatrol);

            bool bIsTablet      = Resources.GetBoolean(Resource.Boolean.is_tablet);
            Logger.Trace("[RangerCategoryFragment:UfInitializeForm:ItemClick] bIsTablet=" + bIsTablet);
            Logger.Trace("[RangerCategoryFragment:UfInitializeForm:ItemClick] ListInitialized=" + ListInitialized);

            // Example: on a tablet, the first populate selects row 0 so the detail pane is not
            // empty. A later call to UfPopulateForm finds ListInitialized true and keeps whatever
            // the user has open.
            if (bIsTablet && !ListInitialized)
            {
                Logger.Trace("[RangerCategoryFragment:UfInitializeForm:ItemClick] Select first");
                // Row 0 is always Lot Summary, because PopulateList adds that row first whether or
                // not a patrol exists.
                ListItemSelectedHandler(0);
            }

            ListInitialized = true;
        }

        protected void ListItemSelectedHandler(int iIndex)
        {
            Logger.Trace("[RangerCategoryFragment:ListItemSelectedHandler] iIndex=" + iIndex);

            // A position outside the current list does nothing at all, so a stale index after a
            // rebuild cannot throw.
            if ((iIndex >= 0) && (iIndex < m_oDisplayedOptions.Count))
            {
                ListOption eSelectedListOption = m_oDisplayedOptions[iIndex];

                Logger.Trace("[RangerCategoryFragment:ListItemSelectedHandler] eSelectedListOption=" + eSelectedListOption);

                bool bIsTablet = Resources.GetBoolean(Resource.Boolean.is_tablet);
                Logger.Trace("[RangerCategoryFragment:ListItemSelectedHandler] bIsTablet=" + bIsTablet);

                // The layout mode is decided by whether this container exists, not by is_tablet.
                // It is searched on the hosting activity because the container belongs to the
                // activity's layout, not to this fragment.
                var oViewContainer = Activity.FindViewById<FrameLayout>(Resource.Id.ranger_pp_lotdetail_category_activity_fragment_container);

                if (oViewContainer == null)
                {
                    Logger.Trace("[RangerCategoryFragment:ListItemSelectedHandler] >>> CONTAINER IS NULL");
                }
                else
                {
                    Logger.Trace("[RangerCategoryFragment:ListItemSelectedHandler] >>> CONTAINER IS FOUND!!!!!!!");
                }

                Fragment  oFragment       = null;
                Type      oActivityType   =  null;

                // Only one of oFragment and oActivityType can be set. For an option with no
                // mapping, both stay null and the selection has no effect beyond the trace.
                if (oViewContainer == null)
                {
                    oActivityType = GetActivityType(eSelectedListOption);
                }
                else
                {
                    oFragment = GetFragment(eSelectedListOption);
                }

                if (oFragment != null)
                {
                    // Replace removes any fragment already in the container, so picking another
                    // category swaps the detail pane instead of stacking panes. Commit schedules
                    // the change rather than running it at once.
                    var oFragmentTransaction = Activity.SupportFragmentManager.BeginTransaction();
                    oFragmentTransaction.Replace(Resource.Id.ranger_pp_lotdetail_category_activity_fragment_container, oFragment);
                    oFragmentTransaction.Commit();   
                }

                if (oActivityType != null)
                {
                    Activity.StartActivity(oActivityType);   
                }
            }
        }

        /// <summary>
        /// Maps an option to the activity started when there is no container. Options without a
        /// case, such as Contacts and Location, log a warning and return null.
        /// </summary>
        protected virtual Type GetActivityType(ListOption eSelectedListOption)
        {
               Type oType = null;

            switch (eSelectedListOption)
            {
                case ListOption.Violations:
                    oType = typeof(RangerViolationListActivity);
                    break;

                case ListOption.PatrolAssignment:
                    oType = typeof(RangerPatrolAssignmentActivity);
                    break;

                case ListOption.LotSummary:
                    oType = typeof(RangerLotSummaryActivity);
                    break;

                case ListOption.PatrolSummary:
                    oType = typeof(RangerPatrolSummaryActivity);
                    break;

                case ListOption.PatrolStatus:
                    oType = typeof(RangerPatrolStatusActivity);
                    break;

                case ListOption.ViolationTypes:
                    oType = typeof(RangerViolationTypeListActivity);
                    break;
                default:
                    Logger.Trace("[RangerCategoryFragment:GetActivityType] WARNING - UNHANDLED LISTOPTION");
                    break;
            }

            return oType;
        }

        /// <summary>
        /// Mirrors GetActivityType for the container case and builds a new fragment instance on
        /// every call. Options without a case return null after the warning.
        /// </summary>
        protected virtual Fragment GetFragment(ListOption eSelectedListOption)
        {
            Fragment oFragment = null;

            Logger.Trace("[RangerCategoryFragment:GetFragment] eSelectedListOption=" + eSelectedListOption);

            switch (eSelectedListOption)
            {
                case ListOption.Violations:
                    oFragment = new RangerViolationListFragment();
                    break;

                case ListOption.PatrolAssignment:
                    oFragment = new RangerPatrolAssignmentFragment();
                    break;

                case ListOption.LotSummary:
                    oFragment = new RangerLotSummaryFragment();
                    break;

                case ListOption.PatrolSummary:
                    oFragment = new RangerPatrolSummaryFragment();
                    break;

                case ListOption.PatrolStatus:
                    oFragment = new RangerPatrolStatusFragment();
                    break;

                case ListOption.ViolationTypes:
                    oFragment = new RangerViolationTypeListFragment();
                    break;
                default:
                    Logger.Trace("[RangerCategoryFragment:GetFragment] WARNING - UNHANDLED LISTOPTION");
                    break;
            }

            return oFragment;
        }

        /// <summary>
        /// Builds one row as a JavaDictionary so the Java-side SimpleAdapter can read it.
        /// iImageResource is a drawable resource id that the adapter binds to the row's image view.
        /// </summary>
        protected IDictionary<string, object> CreateListItem(int iImageResource, string sLine1, string sLine2)
        {
            IDictionary<string, object> oDictionary = new JavaDictionary<string, object>();
            oDictionary.Add(LIST_ADAPTER_IMAGE,         iImageResource);
            oDictionary.Add(LIST_ADAPTER_TEXT_LINE_1,   sLine1);
            oDictionary.Add(LIST_ADAPTER_TEXT_LINE_2,   sLine2);

            Logger.Trace("[RangerCategoryFragment:CreateTwoLineItem] oDictionary=" + oDictionary);

            return oDictionary;
        }

        protected void PopulateList(bool bShowPatrolItems)
        {
            Logger.Trace("[RangerCategoryFragment:PopulateList] bShowPatrolItems=" + bShowPatrolItems);

            // The row data is a JavaList because SimpleAdapter consumes Java collections. Each
            // oData.Add below is paired with an m_oDisplayedOptions.Add in the same order, and
            // that pairing is what keeps click positions correct.
            using (var oData = new JavaList<IDictionary<string, object>>())
            {
                // Cleared first so a repeated populate rebuilds the options instead of appending
                // to the old ones.
                m_oDisplayedOptions.Clear();

                oData.Add(CreateListItem(Resource.Drawable.ic_action_view_as_list, "Lot Summary", "Lot Information"));
                m_oDisplayedOptions.Add(ListOption.LotSummary);

                oData.Add(CreateListItem(Resource.Drawable.ic_action_view_as_list, GetString(Resource.String.ranger_pp_lotdetail_patrolassignment_activity_title), "Request patrol for this Lot"));
                m_oDisplayedOptions.Add(ListOption.PatrolAssignment);

                // Example: with a patrol the rows are Lot Summary, patrol assignment, Patrol
                // Status, Patrol Summary, violations and Violation Types, six in all. Without a
                // patrol there are four rows, and violations moves from position 4 to position 2.
                if (bShowPatrolItems)
                {
                    oData.Add(CreateListItem(Resource.Drawable.ic_action_view_as_list, "Patrol Status", "Complete or Incomplete"));
                    m_oDisplayedOptions.Add(ListOption.PatrolStatus);


                    oData.Add(CreateListItem(Resource.Drawable.ic_action_view_as_list, "Patrol Summary", "Patrol information"));
                    m_oDisplayedOptions.Add(ListOption.PatrolSummary);
                }

                oData.Add(CreateListItem(Resource.Drawable.ic_action_view_as_list, GetString(Resource.String.ranger_pp_violation_violation_label_plural), "Vehicles in violation"));
                m_oDisplayedOptions.Add(ListOption.Violations);

                oData.Add(CreateListItem(Resource.Drawable.ic_action_view_as_list, "Violation Types", "Rules for this Lot"));
                m_oDisplayedOptions.Add(ListOption.ViolationTypes);


                Logger.Trace("[RangerCategoryFragment:PopulateList] oData=" + oData);

                var oAdapter = new SimpleAdapter (Activity, 
                                                             oData,
                                                             Resource.Layout.ranger_pp_lotdetail_category_fragment_list_listitem,
                                                             new [] {   LIST_ADAPTER_IMAGE,
                                                                        LIST_ADAPTER_TEXT_LINE_1,
                                                                        LIST_ADAPTER_TEXT_LINE_2 },
                                                             new int[] {    Resource.Id.ranger_pp_lotdetail_category_fragment_item_listitem_image1,
                                                                            Resource.Id.ranger_pp_lotdetail_category_fragment_item_listitem_text_line1,
                                                                            Resource.Id.ranger_pp_lotdetail_category_fragment_item_listitem_text_line2 });

                // Found through the activity here, whereas UfInitializeForm searches the
                // fragment's own view. If the list is absent, no adapter is set, but
                // m_oDisplayedOptions has still been rebuilt.
                var oListView = Activity.FindViewById<ListView>(Resource.Id.ranger_pp_lotdetail_category_fragment_list);

                if (oListView != null)
                {
                    Logger.Trace("[RangerCategoryFragment:PopulateList] Set Adapater");
                    oListView.Adapter = oAdapter;
                }
            }
        }   
    }
}
