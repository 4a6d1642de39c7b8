// Stands in for the servers' wire helpers: the shared AES text cipher, ASMX dates, OTA coordinates, GPS fixes.
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace RangerServer
{
	/// <summary>AES-256-CBC, PKCS7, UTF-8 text, ciphertext written as three decimal digits per byte (as the app's RangerEncryption).</summary>
	public static class RangerCrypto
	{
		public const string KEY_TEXT = "RangerStandInKey-0123456789abcde";   // 32 ASCII bytes
		public const string IV_TEXT  = "RangerStandInIV!";                   // 16 ASCII bytes

		private static Aes CreateAes()
		{
			var oAes = Aes.Create();
			oAes.Mode = CipherMode.CBC;
			oAes.Padding = PaddingMode.PKCS7;
			oAes.Key = Encoding.ASCII.GetBytes(KEY_TEXT);
			oAes.IV = Encoding.ASCII.GetBytes(IV_TEXT);
			return oAes;
		}

		public static string EncryptToString(string sText)
		{
			using var oAes = CreateAes();
			var abyPlain = Encoding.UTF8.GetBytes(sText ?? string.Empty);
			var abyCipher = oAes.CreateEncryptor().TransformFinalBlock(abyPlain, 0, abyPlain.Length);
			var oBuilder = new StringBuilder(abyCipher.Length * 3);
			foreach (var by in abyCipher)
			{
				oBuilder.Append(by.ToString("000", CultureInfo.InvariantCulture));
			}
			return oBuilder.ToString();
		}

		/// <summary>Null when the text is not a well-formed ciphertext of this key.</summary>
		public static string TryDecryptFromString(string sCipherText)
		{
			if (string.IsNullOrEmpty(sCipherText) || sCipherText.Length % 3 != 0 || !Regex.IsMatch(sCipherText, "^[0-9]+$"))
			{
				return null;
			}
			var abyCipher = new byte[sCipherText.Length / 3];
			for (int i = 0; i < abyCipher.Length; i++)
			{
				int iValue = int.Parse(sCipherText.Substring(i * 3, 3), CultureInfo.InvariantCulture);
				if (iValue > 255) return null;
				abyCipher[i] = (byte)iValue;
			}
			try
			{
				using var oAes = CreateAes();
				return Encoding.UTF8.GetString(oAes.CreateDecryptor().TransformFinalBlock(abyCipher, 0, abyCipher.Length));
			}
			catch (CryptographicException)
			{
				return null;
			}
		}
	}

	/// <summary>Dates as the app sends them: ISO 8601 with or without offset, or ASMX "\/Date(ms[+hhmm])\/".</summary>
	public static class WireDate
	{
		private static readonly Regex c_oMsDate = new Regex(@"^/?\\?/?Date\((-?\d+)([+-]\d{4})?\)\\?/?$");

		public static DateTime? ParseUtc(string sText)
		{
			if (string.IsNullOrWhiteSpace(sText)) return null;
			var oMatch = c_oMsDate.Match(sText.Trim());
			if (oMatch.Success)
			{
				return DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(oMatch.Groups[1].Value, CultureInfo.InvariantCulture)).UtcDateTime;
			}
			if (DateTimeOffset.TryParse(sText, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var oValue))
			{
				// "0001-01-01T00:00:00" is an unset DateTime on the device
				if (oValue.Year <= 1) return null;
				return oValue.UtcDateTime;
			}
			return null;
		}
	}

	/// <summary>Coordinates in the app's OTA text form: "N 40.12345", "W 75.5".</summary>
	public static class OtaCoordinate
	{
		public static string Latitude(double dValue) => (dValue < 0 ? "S " : "N ") + Math.Abs(dValue).ToString("0.00000", CultureInfo.InvariantCulture);
		public static string Longitude(double dValue) => (dValue < 0 ? "W " : "E ") + Math.Abs(dValue).ToString("0.00000", CultureInfo.InvariantCulture);

		public static double? Parse(string sText)
		{
			if (string.IsNullOrWhiteSpace(sText) || sText.Length < 3) return null;
			var sHemisphere = sText.Substring(0, 1).ToUpperInvariant();
			var sNumber = sText.Substring(2).Trim().Replace(',', '.');
			if (!double.TryParse(sNumber, NumberStyles.Float, CultureInfo.InvariantCulture, out var dValue)) return null;
			switch (sHemisphere)
			{
				case "N": case "E": return dValue;
				case "S": case "W": return -dValue;
				default: return null;
			}
		}

		/// <summary>Great-circle distance in metres.</summary>
		public static double DistanceMeters(double dLat1, double dLon1, double dLat2, double dLon2)
		{
			const double R = 6371000.0;
			double dPhi1 = dLat1 * Math.PI / 180, dPhi2 = dLat2 * Math.PI / 180;
			double dDPhi = (dLat2 - dLat1) * Math.PI / 180, dDLambda = (dLon2 - dLon1) * Math.PI / 180;
			double a = Math.Sin(dDPhi / 2) * Math.Sin(dDPhi / 2) + Math.Cos(dPhi1) * Math.Cos(dPhi2) * Math.Sin(dDLambda / 2) * Math.Sin(dDLambda / 2);
			return 2 * R * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
		}
	}

	/// <summary>GPSDataObject as sent and returned (all strings).</summary>
	public class GpsData
	{
		public string Latitude { get; set; } = string.Empty;
		public string Longitude { get; set; } = string.Empty;
		public string Speed { get; set; } = string.Empty;
		public string Heading { get; set; } = string.Empty;
		public string Accuracy { get; set; } = string.Empty;
		public string GpsTime { get; set; } = string.Empty;
		public string Source { get; set; } = string.Empty;

		[JsonIgnore] public double? Lat => OtaCoordinate.Parse(Latitude);
		[JsonIgnore] public double? Lon => OtaCoordinate.Parse(Longitude);
	}
}
