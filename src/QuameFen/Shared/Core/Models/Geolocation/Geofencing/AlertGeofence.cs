/*
 * Defines a circular geofence centered on a supplied position that reports every transition by
 * showing an alert. Entering, exiting and completing each set WaitingForTransitionType, so the
 * geofence cycles from waiting for exit, to complete, and back to waiting for entrance. The inside
 * and outside notifications only show an alert. Every alert goes through ShowAlert, which adds the
 * current time and the last distance from the center.
 */
using System;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.UI.Alert;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
	public class AlertGeofence : CircleGeofence
	{
		#region Constructors

		public AlertGeofence (IGeolocationPosition oPosition)
		{
			Logger.Trace("[AlertGeofence:AlertGeofence]");

			Name = "ALERT GEOFENCE";
			Center = oPosition;
			Radius = 30;
		}

		#endregion

		#region Notifications

		protected async override Task<bool> NotifyEntered (IGeolocationPosition oPosition)
		{
			Logger.Trace("[AlertGeofence:NotifyEntered]");

			ShowAlert ("ENTERED -->> " + Name);

			WaitingForTransitionType = GeofenceTransitionType.WaitingForExit;

			return true;
		}

		protected async override Task<bool> NotifyInside (IGeolocationPosition oPosition)
		{
			Logger.Trace("[AlertGeofence:NotifyInside]");

			ShowAlert ("INSIDE -- " + Name);

			return true;
		}

		protected async override Task<bool> NotifyExited (IGeolocationPosition oPosition)
		{
			Logger.Trace("[AlertGeofence:NotifyExited]");

			ShowAlert ("EXITED <<-- " + Name);

			WaitingForTransitionType = GeofenceTransitionType.Complete;

			return true;
		}

		protected async override Task<bool> NotifyOutside (IGeolocationPosition oPosition)
		{
			Logger.Trace("[AlertGeofence:NotifyOutside]");

			ShowAlert ("OUTSIDE -- " + Name);

			return true;
		}

		protected async override Task<bool> NotifyComplete (IGeolocationPosition oPosition)
		{
			Logger.Trace("[AlertGeofence:NotifyComplete]");

			ShowAlert ("COMPLETED " + Name);

			WaitingForTransitionType = GeofenceTransitionType.WaitingForEntrance;

			return true;

		}

		#endregion

		#region Utility
	
		protected void ShowAlert(string sMessage)
		{
			var oAlertView = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>> ();
			// The alert is skipped when the container yields null for the manager.
			if (oAlertView != null) {
				string sDistance;
				// Distances under 1000 are shown in meters with up to two decimals, so 845.678
				// gives "845.68 meters". From 1000 up they are divided by 1000 and shown with one
				// decimal and digit grouping, so 12345.6 gives "12.3 kilometers".
				if (LastPositionDistanceFromCenter < 1000) {
					sDistance = LastPositionDistanceFromCenter.ToString ("##0.##") + " meters";
				} else {
					sDistance = (LastPositionDistanceFromCenter / 1000).ToString ("##,##0.#") + " kilometers";
				}

				oAlertView.Notify ("AlertGeofence", sMessage + "\n" + DateTime.Now.ToLongTimeString () + "\nDistance = " + sDistance, RangerAlertType.None);
			}
		}

		#endregion
	}
}
