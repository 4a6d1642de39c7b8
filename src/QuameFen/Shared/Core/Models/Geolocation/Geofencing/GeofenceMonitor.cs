/*
 * Holds at most one geofence and feeds it positions, throttled by time. Set replaces the list
 * under the SemaphoreSlim and resets LastChecked, so the next CheckGeofences call analyzes the new
 * geofence at once. After that, CheckGeofences runs AnalyzeGeofences only when MinimumInterval (30
 * seconds) has passed since the last analysis. AnalyzeGeofences awaits each geofence's
 * CheckPosition while holding the same semaphore. TestMode adds its own 15-second throttle: it
 * creates an AlertGeofence at the first position it accepts and routes later positions to
 * CheckGeofences.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;

namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
	public class GeofenceMonitor
	{
		protected SemaphoreSlim Mutex { get; set; } = new SemaphoreSlim (1);
		protected List<IGeofence> Geofences { get; set; } = new List<IGeofence> ();
		protected TimeSpan MinimumInterval { get; set; } = TimeSpan.FromSeconds (30);
		/// <summary>
		/// Throttles only TestMode and is independent of LastChecked.
		/// </summary>
		protected DateTime LastTest = DateTime.MinValue;
	
		#region Constructors

		public GeofenceMonitor ()
		{
			Logger.Trace("[GeofenceMonitor:GeofenceMonitor]");

			// Last time we checked a location for geofence fulfillment
			ResetLastChecked ();
		}

		#endregion

		#region Operations

		protected DateTime LastChecked { get; set; }

		protected void ResetLastChecked()
		{
			LastChecked = DateTime.MinValue;
		}

		public async Task<bool> Set(IGeofence oGeofence)
		{
			Logger.Trace("[GeofenceMonitor:Set]");

			var bAdded = false;

			await Mutex.WaitAsync ().ConfigureAwait (false);
			try {
				// Clearing before adding keeps the list at no more than one geofence. Passing null
				// leaves the list empty and returns false.
				Geofences.Clear ();
				if (oGeofence != null) {
					Geofences.Add (oGeofence);
					bAdded = true;
				}
				// MinValue makes the elapsed time in CheckGeofences very large, so the next
				// position is analyzed without waiting out the interval.
				ResetLastChecked ();

				Logger.Trace ("[GeofenceMonitor:Set] Geofences.Count=" + Geofences.Count);
			} finally {
				Mutex.Release ();
			}

			Logger.Trace ("[GeofenceMonitor:Set] bAdded=" + bAdded);

			return bAdded;
		}

		#endregion

		#region Analysis

		public async Task CheckGeofences(IGeolocationPosition oPosition)
		{
			Logger.Trace("[GeofenceMonitor:CheckGeofences]");

			if (oPosition != null) {
				// If we haven't completed a check in some time, then complete a check

				var tsSinceLastCheck = new TimeSpan(DateTime.Now.Ticks - LastChecked.Ticks);
				Logger.Trace("[GeofenceMonitor:CheckGeofences] tsSinceLastCheck=" + tsSinceLastCheck.TotalSeconds);
				if (tsSinceLastCheck >= MinimumInterval) {
					// Good. It's been long enough since the last check.
					Logger.Trace ("[GeofenceMonitor:CheckGeofences] Check now");

					await AnalyzeGeofences (oPosition);

					// The stamp is taken after the analysis finishes, so the next 30 seconds are
					// counted from the end of this check.
					LastChecked = DateTime.Now;
				}

			}
		}

		protected async Task AnalyzeGeofences(IGeolocationPosition oPosition)
		{
			Logger.Trace ("[GeofenceMonitor:AnalyzeGeofences] --> Geofences.Count=" + Geofences.Count);

			// Holding the semaphore across the awaited CheckPosition calls stops Set from clearing
			// the list while it is being enumerated.
			await Mutex.WaitAsync ().ConfigureAwait (false);
			try {
				foreach (var oGeofence in Geofences) {
					Logger.Trace ("[GeofenceMonitor:AnalyzeGeofences] oGeofence=" + oGeofence);

					var oActivityStatus = await oGeofence.CheckPosition (oPosition);
					Logger.Trace ("[GeofenceMonitor:AnalyzeGeofences] oActivityStatus=" + oActivityStatus);
				}
			} finally {
				Mutex.Release ();
			}

		}

		#endregion

		#region Test Mode

		public async Task TestMode(IGeolocationPosition oPosition)
		{
			Logger.Trace ("[GeofenceMonitor:TestMode]");

			if (oPosition != null) {
				var tsSinceLastTest = new TimeSpan (DateTime.Now.Ticks - LastTest.Ticks);

				if (tsSinceLastTest.TotalSeconds >= 15) {
					Logger.Trace ("[GeofenceMonitor:TestMode] Process this position");

					LastTest = DateTime.Now;

					// With no geofence yet, the first accepted position becomes the center of a
					// new AlertGeofence. Later positions arrive here at least 15 seconds apart but
					// must still pass the 30-second throttle in CheckGeofences.
					if (Geofences.Count == 0) {
						await Set (new AlertGeofence (oPosition));
					} else {
						await CheckGeofences (oPosition);
					}

				}

			}
			
		}

		#endregion
	}
}
