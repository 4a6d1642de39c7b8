/*
 * One read-only position reading: coordinates, altitude, two accuracy values, heading, speed, and
 * the time of the reading as a DateTimeOffset.
 */
namespace BririDex.Shared.Core.Geolocation
{
	using System;

	public interface IGeolocationPosition
	{
		double Accuracy { get; }

		double Altitude { get; }

		double AltitudeAccuracy { get; }

		double Heading { get; }

		double Latitude { get; }

		double Longitude { get; }

		double Speed { get; }

		DateTimeOffset Timestamp { get; }

	}
}
