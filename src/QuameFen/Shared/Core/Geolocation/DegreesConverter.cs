/*
 * Converts signed decimal degrees to and from text with a two-character hemisphere prefix, "N " or
 * "S " for latitude and "E " or "W " for longitude. Formatting puts the absolute value after the
 * negative prefix for values below zero and after the positive prefix otherwise, so -33.5 becomes
 * "S 33.5" and 0 becomes "N 0". Parsing reverses this.
 */
using BririDex.Shared.Core.Diagnostics;
using System;

namespace QuameFen.Shared.Core.Geolocation
{
	public class DegreesConverter
	{
		protected const string NORTH_PREFIX = "N ";
		protected const string SOUTH_PREFIX = "S ";
		protected const string EAST_PREFIX = "E ";
		protected const string WEST_PREFIX = "W ";

		public static string ToOTALatitude(double? dLatitude) { return dLatitude.HasValue ? ToOTADegrees(dLatitude.Value, NORTH_PREFIX, SOUTH_PREFIX) : string.Empty; }

		public static string ToOTALongitude(double? dLongitude) { return dLongitude.HasValue ? ToOTADegrees(dLongitude.Value, EAST_PREFIX, WEST_PREFIX) : string.Empty; }

		protected static string ToOTADegrees(double dDegrees, string sPositive, string sNegative)
		{
			string sDegrees = string.Empty;

			if (dDegrees >= 0.0)
				sDegrees = sPositive + dDegrees.ToString();
			else
				sDegrees = sNegative + Math.Abs(dDegrees).ToString();

            Logger.Trace("[DegreesConverter:ToOTADegrees] sDegrees=" + (sDegrees ?? "NULL"));

            return sDegrees;
		}


		public static double? FromOTALatitude(string sLatitude){ return FromOTADegrees(sLatitude, NORTH_PREFIX, SOUTH_PREFIX);}

		public static double? FromOTALongitude(string sLongitude) { return FromOTADegrees(sLongitude, EAST_PREFIX, WEST_PREFIX); }

		protected static double? FromOTADegrees(string sDegrees, string sPositive, string sNegative)
		{
			double? dDegrees = null;

			// Parse Coordinates
			//
			if (sDegrees != null
				&& sDegrees.Length >= 3)
			{
				string sPrefix = sDegrees.Substring(0, 2);
				string sDegreeValue = sDegrees.Substring(2);

				double dPositive = 1.0;
				// Only a case-insensitive match with the negative prefix flips the sign, and any
				// other two characters read as positive, e.g. "s 12" gives -12 and "X 12" gives
				// 12. Text under three characters, or text that fails TryParse, gives null.
				if (sPrefix.ToUpper().Equals(sNegative))
					dPositive = -1.0;

				double dInternal;
				if (double.TryParse(sDegreeValue, out dInternal))
					dDegrees = (dInternal * dPositive);
			}

            Logger.Trace("[DegreesConverter:FromOTADegrees] dDegrees=" + (dDegrees.HasValue ? dDegrees.Value.ToString() : "NULL"));

            return dDegrees;
        }
    }
}
