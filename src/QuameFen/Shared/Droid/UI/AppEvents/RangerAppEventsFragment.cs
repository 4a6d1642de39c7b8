/*
 * Shows the stored app event log as a list and lets the user upload one chosen entry. Setup
 * inflates the layout, registers the list and the activity indicator with a view coordinator, and
 * hooks item clicks to a Yes/No dialog. On Yes, the entry is sent through AppEventModel.RemoteLog
 * and the outcome is shown through the resolved alert manager. Refresh switches to the indicator,
 * loads events into AppEventList, binds a new adapter and switches back. It runs once from
 * UfPopulateForm and again on each tap of the refresh menu item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.OS;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Runtime;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.Lists;

using TinyIoC;

using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Droid.UI.Common;

using Resource = global::Shared.Droid.Resource;

namespace QuameFen.Shared.Droid.UI.AppEvents
{
    public class RangerAppEventsFragment : BaseFragment
    {
        public RangerAppEventsFragment()
        {
            Logger.Trace("[RangerAppEventsFragment:RangerAppEventsFragment]");

            // Created in the constructor so the coordinator exists before UfInitializeForm sets
            // its navigation and registers view groups.
            ViewCoordinator =
                new ViewCoordinator<CoordinatedViewType>();
        }

        protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }

        /// <summary>
        /// Replaced on each Refresh and handed to the adapter as its data, so a clicked list
        /// position indexes the same list that is on screen.
        /// </summary>
        protected List<AppEvent> AppEventList { get; set; }
        /// <summary>
        /// Set after the first successful await of Refresh so UfPopulateForm loads only once per
        /// fragment instance; the refresh menu item calls Refresh directly and skips this check.
        /// </summary>
        protected bool InitiallyPopulated { get; set; }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerAppEventsFragment:UfPrepareForm]");

            // attachToRoot is false, so the inflated view is returned unattached and the container
            // only supplies layout parameters.
            return oInflater.Inflate(Resource.Layout.ranger_appevents_list_fragment, oContainer, false);
        }

        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            Logger.Trace("[RangerAppEventsFragment:UfInitializeForm]");

            // Load custom Activity Indicator
            new RangerActivityIndicatorBuilder(View)
                .SetTopLabel("Loading")
                .SetBottomLabel("Please Wait...");

            // Setup view coordination
            ViewCoordinator.PlatformNavigation =
                new AndroidNavigation() { Activity = (BaseFragmentActivity)Activity };
            // The list and the indicator are registered as two groups on the same coordinator, so
            // ShowGroup can switch between them by CoordinatedViewType.
            ViewCoordinator.AddInferHidden(
                new CoordinatedViewGroup<CoordinatedViewType>(
                    CoordinatedViewType.Content,
                    new AndroidView() { View = View.FindViewById(Resource.Id.appevents_list_fragment_list) },
                    true
                )
            );
            ViewCoordinator.AddInferHidden(
                new CoordinatedViewGroup<CoordinatedViewType>(
                    CoordinatedViewType.Activity,
                     new AndroidView() { View = View.FindViewById(Resource.Id.ranger_shared_activityindicator_main) },
                     false
                )
            );

            // Starts with the list showing until a Refresh switches to the indicator.
            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            // Any exception while finding the list view or attaching the handler is only logged,
            // and the form stays up without click handling.
            try
            {
                //Our listview
                var oListView = View.FindViewById<ListView>(Resource.Id.appevents_list_fragment_list);

                //Handle item click
                oListView.ItemClick += (sender, e) =>
                {
                    //Handle double clicks
                    if (EventLimiter.IsEventTooSoon(oListView) == true)
                    {
                        // A click that comes too soon after the previous one on this list view is
                        // dropped, so a double tap opens one dialog.
                        return;
                    }

                    Logger.Trace("[RangerAppEventsFragment:UfInitializeForm:ItemClick] Position=" + e.Position);

                    //Get click selection
                    AppEvent oCurrentEvent = null;
                    // A position outside 0..Count-1 leaves oCurrentEvent null, so the click does
                    // nothing.
                    if (e.Position >= 0
                        && e.Position < AppEventList.Count)
                    {
                        oCurrentEvent = AppEventList[e.Position];
                    }
                    if (oCurrentEvent != null)
                    {
                        // The summary is built once and reused in the confirmation text and in the
                        // result notification.
                        var sSummary = oCurrentEvent.Subject + "\n" + oCurrentEvent.GetFormattedIdAndDateTime();
                        new AlertDialog.Builder(Activity)
                            .SetTitle("Upload")
                            .SetMessage("Upload this Event Log entry?" + "\n\n" + sSummary)
                            .SetPositiveButton("Yes", async delegate(object senderAlert, DialogClickEventArgs args)
                            {
                                Logger.Trace("[RangerAppEventsFragment:UfInitializeForm:ItemClick] Yes Pressed");

                                var oModel = new AppEventModel();
                                // Subject is passed on its own, and the body is Description
                                // followed by the formatted id and date on a new line.
                                var oResult = await oModel.RemoteLog(
                                    oCurrentEvent.Subject,
                                    oCurrentEvent.Description + "\n" + oCurrentEvent.GetFormattedIdAndDateTime());

                                // If no alert manager resolves, the upload still happens but no
                                // result is shown.
                                var oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
                                if (oAlertManager != null)
                                {
                                    // The title reads "Upload Successful" or "Upload Failed"
                                    // depending on oResult.Success.
                                    oAlertManager.Notify(
                                        "Upload " + (oResult.Success == true ? "Successful" : "Failed"),
                                        "Event Log entry:\n" + sSummary,
                                        RangerAlertType.Timed);
                                }
                            })
                            .SetNegativeButton("No", delegate(object sender2, DialogClickEventArgs e2)
                            {
                                Logger.Trace("[RangerAppEventsFragment:UfInitializeForm:ItemClick] No Pressed");
                            })
                            .Show();
                    }
                };
            }
            catch (Exception e)
            {
                Logger.Trace("[RangerAppEventsFragment:UfInitializeForm] EXCEPTION E=" + e.ToString());
            }
        }

        /// <summary>
        /// The check-then-set means a second call after the first load finishes returns at once
        /// without touching the list.
        /// </summary>
        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerAppEventsFragment:UfPopulateForm]");

            //Only populate if not already done
            if (InitiallyPopulated == false)
            {
                await Refresh();

                InitiallyPopulated = true;
            }
        }

        /// <summary>
        /// Refresh always returns false, as bReturn is never changed.
        /// </summary>
        protected async Task<bool> Refresh()
        {
            bool bReturn = false;

            Logger.Trace("[RangerAppEventsFragment:Refresh]");

            // The indicator is shown first, and the 500 ms delay below gives it time to appear
            // before the load starts.
            ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);

            //Pause to let activity indicator show
            await Task.Delay(500);


            //Get events
            var oModel = new AppEventModel();
            // Loads events by passing AppEventPriorityType.Verbose to the model and replaces the
            // list that item clicks read from.
            AppEventList = await oModel.GetAppEvents(AppEventPriorityType.Verbose);

            //Adapter
            var oListView = View == null ? null : View.FindViewById<ListView>(Resource.Id.appevents_list_fragment_list);
            if (oListView != null)
            {
                //Set list view adapter
                oListView.Adapter = new AppEventListAdapter()
                {
                    AdapterData = AppEventList,
                    AdapterContext = Activity
                };
            }

            //Show content
            ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

            return bReturn;
        }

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
            bool bReturn = false;

            Logger.Trace("[RangerAppEventsFragment:HandleActionBarMenu]");

            if (oItem.ItemId == Resource.Id.ranger_menu_item_refresh)
            {
                // Refresh runs on the UI thread because it changes views. Returning true marks the
                // refresh item as handled, and any other item returns false.
                Activity.RunOnUiThread(async () => await Refresh ());

                bReturn = true;
            }

            return bReturn;
        }

        /// <summary>
        /// Fills each list row's three text lines from one AppEvent.
        /// </summary>
        protected class AppEventListAdapter : BaseListCollectionAdapter<AppEvent>
        {
            public AppEventListAdapter()
                : base()
            { }

            public override int GetItemViewType(int position)
            {
                // Every position reports the same type, which is the row layout's resource id, so
                // all rows share one kind of recycled view.
                return Resource.Layout.ranger_appevents_list_fragment_listitem;
            }

            public override View PopulateView(int iPosition, View oView, ViewGroup parent)
            {
                Logger.Trace("[RangerAppEventsFragment:AppEventListAdapter:PopulateView] iPosition=" + iPosition);

                // A null item leaves the given row view unchanged and returns it as is.
                var oItem = this[iPosition];
                if (oItem != null)
                {
                    Logger.Trace("[RangerAppEventsFragment:AppEventListAdapter:PopulateView] oItem=" + oItem);

                    // Each TextView that is not found is skipped, so a row layout missing a line
                    // still fills the others.
                    var textView = oView.FindViewById<TextView>(Resource.Id.patrols_list_fragment_listitem_text_line1);
                    if (textView != null)
                    {
                        // ForceString turns Subject into a string before it is shown, and
                        // Description on the next line goes through it too.
                        textView.Text = oItem.Subject.ForceString();
                    }

                    textView = oView.FindViewById<TextView>(Resource.Id.patrols_list_fragment_listitem_text_line2);
                    if (textView != null)
                    {
                        textView.Text = oItem.Description.ForceString();
                    }

                    textView = oView.FindViewById<TextView>(Resource.Id.patrols_list_fragment_listitem_text_line3);
                    if (textView != null)
                    {
                        textView.Text = oItem.GetFormattedIdAndDateTime();
                    }
                }

                Logger.Trace("[RangerAppEventsFragment:AppEventListAdapter:PopulateView] Done");

                return oView;
            }
        }
    }
}
