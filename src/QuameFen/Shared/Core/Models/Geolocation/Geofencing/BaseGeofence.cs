/*
 * Runs one position check for a geofence. CheckPosition asks the overridable CheckBoundary whether
 * the position is inside or outside, then calls the matching Notify hooks.
 * WaitingForTransitionType decides whether an entry or exit counts as a first-time transition.
 * Subclasses supply the boundary test and the hooks, and advance WaitingForTransitionType
 * themselves; reaching Complete finishes the geofence.
 */
using System;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;

namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
	public abstract class BaseGeofence :
		IGeofence
	{

		#region IGeofence Members

		/// <summary>
		/// The default name adds the local time in the current culture's format, so two instances
		/// created in the same second get the same name.
		/// </summary>
		public string Name { get; protected set; } = "Geofence" + DateTime.Now.ToString();

		public bool IsValid { get; protected set; }

		public GeofenceActivityStatusType ActivityStatus { get; set; }

		public GeofenceBoundaryStatusType LastPositionStatus { get; protected set; } = GeofenceBoundaryStatusType.Unknown;

		/// <summary>
		/// Defaults to Complete, the enum's zero value. Until a subclass changes it, any non-null
		/// position completes the geofence.
		/// </summary>
		public GeofenceTransitionType WaitingForTransitionType { get; protected set; }

		public BaseGeofence ()
		{
			Logger.Trace ("[BaseGeofence:BaseGeofence]");
		}

		public virtual async Task<GeofenceActivityStatusType> CheckPosition (IGeolocationPosition oPosition)
		{

			// Starts from the current status, so a null position, or a check that does not
			// complete, returns the status unchanged.
			var eResult = ActivityStatus;

			Logger.Trace ("[BaseGeofence:CheckPosition]");

			if (oPosition != null) {

				// Determine Inside/Outside of geofence
				var eBoundaryStatus = await CheckBoundary (oPosition);
				Logger.Trace ("[BaseGeofence:CheckPosition] eBoundaryStatus=" + eBoundaryStatus);

				// Inside Geofence
				if (eBoundaryStatus == GeofenceBoundaryStatusType.Inside) {

					// First time inside geofence
					if (WaitingForTransitionType == GeofenceTransitionType.WaitingForEntrance) {
						Logger.Trace ("[BaseGeofence:CheckPosition] Entered");
						await NotifyEntered (oPosition);
					}

					Logger.Trace ("[BaseGeofence:CheckPosition] Inside");
					await NotifyInside (oPosition);

					// Outside geofence
				} else if (eBoundaryStatus == GeofenceBoundaryStatusType.Outside) {

					// First time outside geofence
					if (WaitingForTransitionType == GeofenceTransitionType.WaitingForExit) {
						Logger.Trace ("[BaseGeofence:CheckPosition] Exited");
						await NotifyExited (oPosition);
					}

					Logger.Trace ("[BaseGeofence:CheckPosition] Outside");
					await NotifyOutside (oPosition);
				}

				// Complete geofence?
				if (WaitingForTransitionType == GeofenceTransitionType.Complete) {
					await NotifyComplete (oPosition);
					ActivityStatus = GeofenceActivityStatusType.Complete;
					eResult = ActivityStatus;
				}
			}
			Logger.Trace ("[BaseGeofence:CheckPosition] eResult=" + eResult);
			return eResult;
		}

		protected virtual async Task<GeofenceBoundaryStatusType> CheckBoundary (IGeolocationPosition oPosition)
		{
			// With this base result, neither the inside nor the outside hooks run unless a
			// subclass overrides it.
			return GeofenceBoundaryStatusType.Unknown;
		}

		protected virtual async Task<bool> NotifyEntered (IGeolocationPosition oPosition)
		{
			return false;
		}

		protected virtual async Task<bool> NotifyInside (IGeolocationPosition oPosition)
		{
			return false;
		}

		protected virtual async Task<bool> NotifyExited (IGeolocationPosition oPosition)
		{
			return false;
		}

		protected virtual async Task<bool> NotifyOutside (IGeolocationPosition oPosition)
		{
			return false;
		}

		protected virtual async Task<bool> NotifyComplete (IGeolocationPosition oPosition)
		{
			return false;
		}


		#endregion

	}
}
