/*
 * Shows app alerts in a list that fills once and then reloads from the action-bar refresh item. A
 * view coordinator switches between the list and a loading indicator: Refresh shows the indicator,
 * fetches alerts from AppAlertModel, binds them through the nested adapter and shows the list
 * again. Row taps are rate-limited by EventLimiter and only logged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.OS;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;

using QuameFen.Shared.Core.Database.Common.AppAlerts;
using QuameFen.Shared.Core.Models.AppAlerts;
using QuameFen.Shared.Droid.UI.Common;

using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.AppAlerts
{
    public class RangerAppAlertsFragment : BaseFragment
    {
        public RangerAppAlertsFragment()
        {
            Logger.Trace("[RangerAppAlertsFragment:RangerAppAlertsFragment]");
            // The coordinator is created in the constructor because UfInitializeForm registers
            // view groups on it and every later ShowGroup call depends on those groups.
            ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
        }

        protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }
        protected List<AppAlert> AppAlertList { get; set; }
        /// <summary>
        /// Guards the first load so that returning to the fragment keeps the current list until the
        /// user refreshes.
        /// </summary>
        protected bool InitiallyPopulated { get; set; } = false;

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerAppAlertsFragment:UfPrepareForm]");

            return oInflater.Inflate(Resource.Layout.ranger_appalerts_list_fragment, oContainer, false);
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerAppAlertsFragment:UfInitializeForm]");
            new RangerActivityIndicatorBuilder(View)
            .SetTopLabel("Loading")
            .SetBottomLabel("Please Wait...");

            ViewCoordinator.PlatformNavigation = new AndroidNavigation { Activity = (BaseFragmentActivity)Activity };
            // The list is registered as the Content group and the indicator as the Activity group,
            // so ShowGroup can switch between these two views by type.
            ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView { View = View.FindViewById(Resource.Id.appalerts_list_fragment_list) }, true));
            ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView { View = View.FindViewById(Resource.Id.ranger_shared_activityindicator_main) }, false));
            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            try
            {
                var oListView = View.FindViewById<ListView>(Resource.Id.appalerts_list_fragment_list);

                oListView.ItemClick += async (sender, e) =>
                {
                    // Taps closer together than EventLimiter allows for this list view are dropped
                    // before they reach the log.
                    if (!EventLimiter.IsEventTooSoon(oListView))
                    {
                        Logger.Trace("[Patrols.ListFragment:UfInitializeForm:ItemClick] Position=" + e.Position);
                    }
                };
            }
            catch (Exception e)
            {
                Logger.Trace("[RangerAppAlertsFragment:UfInitializeForm] EXCEPTION E=" + e);
            }
        }

        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerAppAlertsFragment:UfPopulateForm]");
            // The flag is set only after Refresh finishes. If loading throws, the flag stays false
            // and the next populate call tries again.
            if (!InitiallyPopulated)
            {
                await Refresh();
                InitiallyPopulated = true;
            }
        }

        protected async Task<bool> Refresh()
        {
            bool bResult = false;

            Logger.Trace("[RangerAppAlertsFragment:Refresh]");
            // The indicator stays visible across the delay and the model fetch, and the list
            // returns at the end.
            ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);
            // The 500 ms wait happens before the fetch starts, so every refresh takes at least
            // that long.
            await Task.Delay(500);
            var oModel = new AppAlertModel();
            AppAlertList = await oModel.GetAppAlerts();

            // The view can be gone after the awaits if the fragment was torn down. In that case no
            // adapter is set, but the Content group is still shown and true is still returned.
            var oListView = View == null ? null : View.FindViewById<ListView>(Resource.Id.appalerts_list_fragment_list);

            if (oListView != null)
            {
                // A new adapter is built on each refresh, so the list always shows the latest
                // fetched AppAlertList.
                oListView.Adapter = new AppAlertListAdapter { AdapterData = AppAlertList, AdapterContext = Activity };
            }
            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);
            bResult = true;

            return bResult;
        }

        #region Action Bars
        protected override bool HasActionBarMenu()
        {
            return true;
        }

        protected override int GetActionBarMenu()
        {
            return Resource.Menu.ranger_menu_refresh;
        }

        protected override bool HandleActionBarMenu(IMenuItem oItem)
        {
            bool bHandled = false;

            Logger.Trace("[RangerAppAlertsFragment:HandleActionBarMenu]");

            if (oItem.ItemId == Resource.Id.ranger_menu_item_refresh)
            {
                // The async lambda runs on the UI thread without being awaited, so the menu item
                // counts as handled before the reload finishes.
                Activity.RunOnUiThread(async () =>
                {
                    await Refresh();
                });

                bHandled = true;
            }

            return bHandled;
        }
        #endregion
        /// <summary>
        /// The adapter maps each AppAlert to a three-line row: title, message, and an ID with its
        /// creation time.
        /// </summary>
        protected class AppAlertListAdapter : BaseListCollectionAdapter<AppAlert>
        {
            public AppAlertListAdapter() : base()
            {
            }

            public override int GetItemViewType(int position)
            {
                // Every position returns the same layout id, so all rows share one view type and
                // any recycled row fits any alert.
                return Resource.Layout.ranger_appalerts_list_fragment_listitem;
            }

            public override View PopulateView(int iPosition, View oView, ViewGroup parent)
            {
                Logger.Trace("[RangerAppAlertsFragment:AppEventListAdapter:PopulateView] iPosition=" + iPosition);
                AppAlert oItem = this[iPosition];

                // A null entry leaves the recycled row unchanged, so it keeps whatever text it
                // showed last.
                if (oItem != null)
                {
                    Logger.Trace("[RangerAppAlertsFragment:AppEventListAdapter:PopulateView] oItem=" + oItem);
                    TextView oTextView = oView.FindViewById<TextView>(Resource.Id.ranger_appalerts_list_fragment_listitem_text_line1);

                    if (oTextView != null)
                    {
                        oTextView.Text = oItem.Title.ForceString();
                    }

                    TextView oTextView2 = oView.FindViewById<TextView>(Resource.Id.ranger_appalerts_list_fragment_listitem_text_line2);

                    if (oTextView2 != null)
                    {
                        oTextView2.Text = oItem.Message.ForceString();
                    }
                    TextView oTextView3 = oView.FindViewById<TextView>(Resource.Id.ranger_appalerts_list_fragment_listitem_text_line3);

                    if (oTextView3 != null)
                    {
                        // The format gives the abbreviated weekday and month, the day, and a
                        // 12-hour time with seconds and an AM/PM designator, all after the numeric
                        // internal ID.
                        oTextView3.Text = "ID #" + oItem.AppAlertInternalID + " created " + oItem.CreatedDate.ToString("ddd, MMM d @ h:mm:ss tt");
                    }
                }
                Logger.Trace("[RangerAppAlertsFragment:AppEventListAdapter:PopulateView] Done");
                return oView;
            }
        }
    }
}
