/*
 * Declares the geofence contract and three state enums: where one position lies, which transition
 * a geofence awaits next, and its overall activity. CheckPosition is the contract's only
 * operation.
 */
using System.Threading.Tasks;
using BririDex.Shared.Core.Geolocation;

namespace QuameFen.Shared.Core.Models.Geolocation.Geofencing
{
	public enum GeofenceBoundaryStatusType
	{
		Unknown,
		Outside,
		Inside,
		Error
	}

	public enum GeofenceTransitionType
	{
		/// <summary>
		/// As the zero value, Complete is what an uninitialized transition field holds.
		/// </summary>
		Complete,
		WaitingForEntrance,
		WaitingForExit
	}

	public enum GeofenceActivityStatusType
	{
		Unknown,
		Waiting,
		Entered,
		Inside,
		Exited,
		Outside,
		Complete
	}

	public interface IGeofence
	{
		string Name { get; }

		bool IsValid { get; }

		GeofenceActivityStatusType ActivityStatus { get; }

		GeofenceBoundaryStatusType LastPositionStatus { get; }

		GeofenceTransitionType WaitingForTransitionType { get; }

		Task<GeofenceActivityStatusType> CheckPosition (IGeolocationPosition oPosition);
	}
}
