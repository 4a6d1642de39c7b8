/*
 * Builds the main menu list and routes taps on it. UfInitializeForm hooks the list's item click,
 * and UfPopulateForm fills the single adapter field with one row per stored lot followed by three
 * fixed rows, then attaches it to the list. The click handler reads the tapped row back from that
 * same adapter by position. Lot rows carry the lot's id, while the fixed rows use negative ids, so
 * ListItemSelectedHandler sends any id that is not one of the three constants to the lot hub.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.OS;
using Android.Views;
using Android.Widget;
using QuameFen.Shared.Core.Database.PrivateProperty.Properties;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models.PrivateProperty.Properties;
using QuameFen.Shared.Droid.UI.AppAlerts;
using QuameFen.Shared.Droid.UI.AppEvents;
using QuameFen.Shared.Droid.UI.Logout;
using QuameFen.Shared.Droid.UI.Main;
using Logger = BririDex.Shared.Core.Diagnostics.Logger;

namespace Shared.Droid
{
	/// <summary>
	/// The main menu of this app: one row per lot of the company (a tap makes it the current lot
	/// and opens the lot hub), then App Alerts, App Events and Log Out.
	/// </summary>
	public class MainFragment : RangerMainFragment
	{
		/// <summary>
		/// ListItemSelectedHandler treats any id other than these three as a lot id.
		/// </summary>
		private const int ROW_APP_ALERTS = -1;
		private const int ROW_APP_EVENTS = -2;
		private const int ROW_LOG_OUT = -3;

		private MainListAdapter m_oAdapter = new MainListAdapter();

		public override void UfInitializeForm( View oView, Bundle oBundle )
		{
			Logger.Trace( "[MainFragment:UfInitializeForm]" );

			ListView oListView = oView.FindViewById<ListView>( Android.Resource.Id.List );
			// The position indexes m_oAdapter, so a tap only resolves once UfPopulateForm has
			// given the adapter its data. Taps that EventLimiter reports as too soon on this list
			// are dropped.
			oListView.ItemClick += async ( sender, e ) =>
			{
				if ( !EventLimiter.IsEventTooSoon( oListView ) )
				{
					await ListItemSelectedHandler( m_oAdapter[ e.Position ] );
				}
			};
		}

		public override async Task UfPopulateForm()
		{
			Logger.Trace( "[MainFragment:UfPopulateForm]" );

			List<MainListItem> oItems = new List<MainListItem>();
			// A null lot list counts as empty, which leaves only the three fixed rows. A lot
			// without a property name shows its physical address on the second line instead.
			foreach ( var oLot in await new PropertyModel().GetLots() ?? new List<Lot>() )
			{
				oItems.Add( new MainListItem() { Id = (int)oLot.CompanyLotID, ImageId1 = Resource.Drawable.ic_action_view_as_list, Line1 = oLot.Name, Line2 = oLot.PropertyName ?? oLot.PhysicalAddress } );
			}
			oItems.Add( new MainListItem() { Id = ROW_APP_ALERTS, ImageId1 = Resource.Drawable.ic_action_view_as_list, Line1 = "App Alerts", Line2 = "Alerts this device received" } );
			oItems.Add( new MainListItem() { Id = ROW_APP_EVENTS, ImageId1 = Resource.Drawable.ic_action_view_as_list, Line1 = "App Events", Line2 = "What this app did" } );
			oItems.Add( new MainListItem() { Id = ROW_LOG_OUT, ImageId1 = Resource.Drawable.ic_action_view_as_list, Line1 = "Log Out", Line2 = "End this session" } );
			Logger.Trace( "[MainFragment:UfPopulateForm] oItems.Count=" + oItems.Count );

			m_oAdapter.AdapterContext = Activity;
			m_oAdapter.AdapterData = oItems;
			View.FindViewById<ListView>( Android.Resource.Id.List ).Adapter = m_oAdapter;
		}

		private async Task ListItemSelectedHandler( MainListItem oItem )
		{
			Logger.Trace( "[MainFragment:ListItemSelectedHandler] oItem=" + oItem );

			switch ( oItem.Id )
			{
				case ROW_APP_ALERTS:
					Activity.StartActivity( typeof( RangerAppAlertsActivity ) );
					break;
				case ROW_APP_EVENTS:
					Activity.StartActivity( typeof( RangerAppEventsActivity ) );
					break;
				case ROW_LOG_OUT:
					Activity.StartActivity( typeof( RangerLogoutActivity ) );
					break;
				default:
					// Making the lot current is awaited before the hub starts, so the hub opens
					// with that lot already selected.
					await new PatrolModel().SetSelectedPatrolAndLot( oItem.Id );
					Activity.StartActivity( typeof( QuameFen.Shared.Droid.UI.PrivateProperty.LotDetail.RangerCategoryActivity ) );
					break;
			}
		}
	}
}
