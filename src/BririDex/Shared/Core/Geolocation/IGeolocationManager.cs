/*
 * Tracks position: callers start listening, optionally with a timeout in seconds, then receive
 * PositionChanged events, read LastPosition and finally stop listening.
 */
namespace BririDex.Shared.Core.Geolocation
{
	using System;

	public interface IGeolocationManager
	{
		IGeolocationPosition LastPosition { get; }
		event EventHandler<GeolocationPositionChangedEventArgs> PositionChanged;
		bool StartListening ();
		bool StartListening (int iTimeoutInSeconds);
		void StopListening ();
	}
}
