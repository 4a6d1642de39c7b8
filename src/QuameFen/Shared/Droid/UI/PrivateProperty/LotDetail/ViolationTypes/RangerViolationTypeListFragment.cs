/*
 * Shows the violation types as a two-line list. The constructor creates the view coordinator;
 * initialization registers the list as the Content group and the shared activity indicator as the
 * Activity group, then shows the list. Population fetches the violation types and attaches a new
 * adapter. The nested adapter fills each row with a type's description and category. Item clicks
 * pass through the event limiter and are logged with their position.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.Lists;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.ViolationTypes
{
	using Resource = global::Shared.Droid.Resource;

	public class RangerViolationTypeListFragment : BaseFragment
	{
		/// <summary>
		/// Created in the constructor so it exists before UfInitializeForm registers views with it.
		/// </summary>
		protected ViewCoordinator<CoordinatedViewType> ViewCoordinator {
			get;
			set;
		}


		public RangerViolationTypeListFragment ()
		{
			Logger.Trace ("[RangerViolationTypeListFragment:ListFragment]");

			this.ViewCoordinator = new ViewCoordinator<CoordinatedViewType> ();
		}


		/// <summary>
		/// Binds ViolationType items to rows, taking its items and context from AdapterData and
		/// AdapterContext as set by UfPopulateForm.
		/// </summary>
		public class ViolationTypeListAdapter : BaseListCollectionAdapter<ViolationType>
		{
			public ViolationTypeListAdapter () { }


			/// <summary>
			/// Every position reports the same view type, the list item layout id.
			/// </summary>
			public override int GetItemViewType (int position)
			{
				return Resource.Layout.ranger_pp_lotdetail_violationtype_fragment_list_listitem;
			}


			/// <summary>
			/// Fills the given row view in place; a null item or a missing text view leaves that
			/// part unchanged, and the same view is returned either way.
			/// </summary>
			public override View PopulateView (int iPosition, View oView, ViewGroup parent)
			{
				Logger.Trace ("[RangerViolationTypeListFragment:ViolationTypeListAdapter:PopulateView] iPosition=" + iPosition);

				var oItem = this [iPosition];

				if (oItem != null) {
					Logger.Trace ("[RangerViolationTypeListFragment:ViolationTypeListAdapter:PopulateView] oItem=" + oItem);

					TextView oTextViewLine1 = oView.FindViewById<TextView> (Resource.Id.ranger_pp_lotdetail_violationtype_fragment_list_listitem_text_line1);
					if (oTextViewLine1 != null) {
						oTextViewLine1.Text = oItem.Description.ForceString ();
					}

					TextView oTextViewLine2 = oView.FindViewById<TextView> (Resource.Id.ranger_pp_lotdetail_violationtype_fragment_list_listitem_text_line2);
					if (oTextViewLine2 != null) {
						oTextViewLine2.Text = oItem.Category.ForceString ();
					}
				}

				Logger.Trace ("[RangerViolationTypeListFragment:ViolationTypeListAdapter:PopulateView] Done");

				return oView;
			}
		}


		public override View UfPrepareForm (LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace ("[RangerViolationTypeListFragment:UfPrepareForm]");

			return oInflater.Inflate (Resource.Layout.ranger_pp_lotdetail_violationtype_fragment, oContainer, false);
		}


		public override void UfInitializeForm (View view, Bundle savedInstanceState)
		{
			Logger.Trace ("[RangerViolationTypeListFragment:UfInitializeForm]");

			// Only sets the labels on the shared indicator inside this fragment's view.
			RangerActivityIndicatorBuilder oActivityIndicatorBuilder = new RangerActivityIndicatorBuilder (this.View);
			oActivityIndicatorBuilder.SetTopLabel ("Loading").SetBottomLabel ("Please Wait...");

			this.ViewCoordinator.PlatformNavigation = new BririDex.Shared.Droid.UI.ViewCoordination.AndroidNavigation { Activity = this.Activity as BaseFragmentActivity };
			// The list itself is the Content group and starts visible; the indicator starts
			// hidden.
			this.ViewCoordinator.AddInferHidden (new CoordinatedViewGroup<CoordinatedViewType> (CoordinatedViewType.Content, new AndroidView { View = this.View.FindViewById (Resource.Id.ranger_pp_lotdetail_violationtype_fragment_list) }, true));
			this.ViewCoordinator.AddInferHidden (new CoordinatedViewGroup<CoordinatedViewType> (CoordinatedViewType.Activity, new AndroidView { View = this.View.FindViewById (Resource.Id.ranger_shared_activityindicator_main) }, false));
			this.ViewCoordinator.ShowGroup (CoordinatedViewType.Content);

			ListView oListView = this.View.FindViewById<ListView> (Resource.Id.ranger_pp_lotdetail_violationtype_fragment_list);

			if (oListView != null) {
				oListView.ItemClick += async (sender, e) => {
					// Taps that come too soon after the last one are ignored; accepted taps are
					// logged with their position.
					if (!this.EventLimiter.IsEventTooSoon (oListView)) {
						Logger.Trace ("[RangerViolationTypeListFragment:UfInitializeForm:ItemClick] Position=" + e.Position);
					}
				};
			}
		}


		public async override Task UfPopulateForm ()
		{
			Logger.Trace ("[RangerViolationTypeListFragment:UfPopulateForm]");

			ViolationModel oViolationModel = new ViolationModel ();
			// The types are fetched before the view check because the fragment can lose its view
			// while this await is pending.
			List<ViolationType> oViolationTypeList = await oViolationModel.GetViolationTypes ();

			// If the view is gone by the time the data arrives, the result is dropped.
			if (this.View == null) {
				return;
			}

			ListView oListView = this.View.FindViewById<ListView> (Resource.Id.ranger_pp_lotdetail_violationtype_fragment_list);

			if (oListView != null) {
				// A new adapter is made on every call, so repeated population replaces the list
				// rather than adding to it.
				oListView.Adapter = new ViolationTypeListAdapter {
					AdapterData = oViolationTypeList,
					AdapterContext = this.Activity
				};
			}
		}
	}
}
