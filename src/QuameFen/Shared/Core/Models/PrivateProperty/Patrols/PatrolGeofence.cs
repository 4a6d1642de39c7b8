/*
 * Builds a circular geofence around a patrol's physical location and turns crossings of that
 * circle into patrol status updates. Construction copies the job ID, the center and the radius
 * from a Patrol, and picks the first transition to wait for from the patrol's current status. On
 * entry the job is written as "@ARRIVED" and the fence then waits for exit. On exit the job is
 * written as "@DEPARTED" and the fence becomes Complete. Status writes go through PatrolModel,
 * which loads the patrol again by its ID before updating it.
 */
using System;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Geolocation;
using QuameFen.Shared.Core.Models.Geolocation.Geofencing;
using QuameFen.Shared.Core.UI.Alert;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Geolocation.XamarinMobile;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.Utilities;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols
{
    /// <summary>
    /// Geofence for Patrol object
    /// </summary>
    public class PatrolGeofence : CircleGeofence
    {
        #region Constructors
        public const bool NotificationsEnabled 					= false;
        public const string NAME_PREFIX							= "Patrol";
        public const double DEFAULT_RADIUS						= 804.67;	// 0.5 miles

        /// <summary>
        /// The radius is in meters, as FormatMeters shows when it formats it. If Initialize fails,
        /// the object is still built but IsValid is left unset.
        /// </summary>
        public PatrolGeofence(Patrol oPatrol, double dRadius = DEFAULT_RADIUS)
        {
            Logger.Trace("[PatrolGeofence:PatrolGeofence]");

            bool bSuccess 									= Initialize(oPatrol, dRadius);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Identifier of the patrol job this geofence tracks.
        /// </summary>
        protected long PatrolJobID
        {
            get;
            set;
        }
        #endregion

        #region Initialize
    	/// <summary>
    	/// Sets up Geofencing Instance
    	/// </summary>
        protected bool Initialize(Patrol oPatrol, double dRadius)
        {
            // Returns true only when a patrol is given and both coordinates convert. With a null
            // patrol, no properties are set at all.
            bool bSuccess 									= false;

            Logger.Trace("[PatrolGeofence:Initialize]");

            // Set Identity Properties
            if (oPatrol != null)
            {
                this.PatrolJobID							= oPatrol.PatrolJobID;
                // Restores the transition state from the stored status, so a fence rebuilt for a
                // patrol already marked "@ARRIVED" waits for exit instead of firing arrival again.
                this.WaitingForTransitionType				= DetermineStartingTransition(StringUtilities.ForceString(oPatrol.Status));
                // For example, job 42 gets the name "Patrol42".
                this.Name 									= PatrolGeofence.NAME_PREFIX + oPatrol.PatrolJobID;

                // The converters return null when a coordinate can't be used. In that case the
                // center, radius and IsValid stay unset, though the ID, state and name above are
                // already assigned.
                double? dLatitude 							= DegreesConverter.FromOTALatitude(oPatrol.PhysicalLatitude);
                double? dLongitude 							= DegreesConverter.FromOTALongitude(oPatrol.PhysicalLongitude);

                if (dLatitude.HasValue && dLongitude.HasValue)
                {
                    this.Center 							= new GeolocationPosition() { Latitude = dLatitude.Value, Longitude = dLongitude.Value };
                    this.Radius 							= dRadius;
                    this.IsValid 							= true;
                    bSuccess 								= true;
                }
            }

            Logger.Trace("[PatrolGeofence:Initialize] IsValid=" + this.IsValid);
            Logger.Trace("[PatrolGeofence:Initialize] bSuccess=" + bSuccess);

            return bSuccess;
        }
        #endregion

        #region DetermineStartingTransition

        /// <summary>
        /// Maps a patrol status to the transition to wait for first
        /// </summary>
        /// <param name="sStatus"></param>
        /// <returns></returns>
        protected GeofenceTransitionType DetermineStartingTransition(string sStatus)
        {
            // The match is exact and case-sensitive. Any status not listed, including an empty
            // one, falls to default and gives Complete, so the fence takes no further action.
            GeofenceTransitionType eStartingTransition	= GeofenceTransitionType.WaitingForEntrance;

            Logger.Trace("[PatrolGeofence:DetermineStartingTransition]");

            switch (sStatus)
            {
                case "ASSIGNED":
                case "ENROUTE":
                    eStartingTransition					= GeofenceTransitionType.WaitingForEntrance;
                    break;
                    
                // Both the plain status and the "@" form that NotifyEntered writes map to waiting
                // for exit, so the fence resumes correctly after its own update.
                case "ARRIVED":
                case "@ARRIVED":
                    eStartingTransition					= GeofenceTransitionType.WaitingForExit;
                    break;
                    
                case "CLEAR":
                case "@DEPARTED":
                case "UNASSIGNED":
                case "CANCEL":
                default:
                    eStartingTransition					= GeofenceTransitionType.Complete;
                    break;
            }

            Logger.Trace("[PatrolGeofence:DetermineStartingTransition] eStartingTransition=" + eStartingTransition);

            return eStartingTransition;                
        }
        #endregion

        #region NotifyEntered
        /// <summary>
        /// Sets up for waiting exit
        /// </summary>
        protected override async Task<bool> NotifyEntered(IGeolocationPosition oPosition)
        {
            Logger.Trace("[PatrolGeofence:NotifyEntered]");

            // The status write happens before the state change, and the state advances even when
            // the write returns false.
            bool bSuccess                               = await this.UpdatePatrolStatus(this.PatrolJobID, "@ARRIVED");

            // Wait for the next event (exit)
            this.WaitingForTransitionType				= GeofenceTransitionType.WaitingForExit;

            return true;
        }
        #endregion

        #region NotifyInside
        protected override async Task<bool> NotifyInside(IGeolocationPosition oPosition)
        {
            Logger.Trace("[PatrolGeofence:NotifyInside]");

            return true;
        }
        #endregion

        #region NotifyExited

        /// <summary>
        /// Sets up for waiting CLEAR
        /// </summary>
        /// <returns></returns>
        protected override async Task<bool> NotifyExited(IGeolocationPosition oPosition)
        {
            Logger.Trace("[PatrolGeofence:NotifyExited]");

            // Writes the departure, then ends the fence. The result of the write is not used for
            // the return value.
            bool bSuccess                               = await this.UpdatePatrolStatus(this.PatrolJobID, "@DEPARTED");

            // Clear is a terminating action.
            this.WaitingForTransitionType				= GeofenceTransitionType.Complete;

            return true;
        }
        #endregion

        #region NotifyOutside
        /// <summary>
        /// Being outside the circle while waiting for entrance needs no action, so this only
        /// traces.
        /// </summary>
        protected override async Task<bool> NotifyOutside(IGeolocationPosition oPosition)
        {
            Logger.Trace("[PatrolGeofence:NotifyOutside]");

            return true;
        }
        #endregion

        #region NotifyComplete

        /// <summary>
        /// Terminates geofence
        /// </summary>
        protected override async Task<bool> NotifyComplete(IGeolocationPosition oPosition)
        {
            Logger.Trace("[PatrolGeofence:NotifyComplete]");

            // The geofence stays Complete, so a later entry does not mark the finished job
            // "@ARRIVED" again.
            this.WaitingForTransitionType				= GeofenceTransitionType.Complete;

            return true;
        }
        #endregion

        #region UpdatePatrolStatus

        /// <summary>
        /// state change on instance
        /// </summary>
        /// <param name="sNewStatus"></param>
        /// <returns></returns>
        protected async Task<bool> UpdatePatrolStatus(long lPatrolJobID, string sNewStatus)
        {
        	bool bSuccess								= false;

            Logger.Trace("[PatrolGeofence:UpdatePatrolStatus] lPatrolJobID=" + lPatrolJobID);
            Logger.Trace("[PatrolGeofence:UpdatePatrolStatus] sNewStatus=" + sNewStatus);

            // Loads the patrol fresh by ID instead of reusing the one passed at construction, so
            // the update applies to the stored record.
            PatrolModel oPatrolModel                    = new PatrolModel();
            Patrol oPatrol                              = await oPatrolModel.GetPatrol(lPatrolJobID);

            // Returns false when no patrol with this ID is found. Otherwise it passes back the
            // model's own update result.
            if (oPatrol != null)
            {
                bSuccess                                = await oPatrolModel.UpdatePatrolStatus(oPatrol, sNewStatus);
            }
            
            return bSuccess;
        }
        #endregion

        protected void ShowAlert(string sMessage)
        {
            // Resolved from the global TinyIoC container each time it is called. The null check
            // skips the alert instead of dereferencing a null manager.
            IAlertManager<RangerAlertType> oAlertManager = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();

            if (oAlertManager != null)
            {
                // The message gets the local time, the last distance from the center and the
                // radius added to it, each formatted by FormatMeters.
                oAlertManager.Notify("PatrolGeofence", sMessage + "\n" + DateTime.Now.ToLongTimeString() + "\nDistance = " + this.FormatMeters(this.LastPositionDistanceFromCenter) + "\nRadius = " + this.FormatMeters(this.Radius), RangerAlertType.None);
            }
        }
        
        #region FormatMeters

        protected string FormatMeters(double dMeters)
        {
            string formattedMeters						= null;

            // For example, 804.67 gives "804.67 meters", 1500 gives "1.5 kilometers" and 12345
            // gives "12.3 kilometers". Separators follow the current culture.
            if (dMeters < 1000)
            {
                // Less than 1k - Show in meters with up to two decimal places (meters)
                formattedMeters 						= dMeters.ToString("##0.##") + " meters";
            }
            else
            {
                // More than a 1k - Show in kilometers with one decimal places (0.0k)
                formattedMeters 						= (dMeters / 1000).ToString("##,##0.#") + " kilometers";
            }

            return formattedMeters;
        }
        #endregion

    }

}
