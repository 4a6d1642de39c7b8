using System;

namespace QuameFen.Shared.Core.Extensions
{
    /// <summary>
    /// Date forms the services exchange: OTA dates go out as text, service times come back as UTC.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The date and time as written, e.g. "2024/03/05 14:04:09"; no time zone is converted.
        /// </summary>
        public static string ToOTADate(this DateTime dDate)
        {
            return dDate.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null stays null; a value is turned into local time.
        /// </summary>
        public static DateTime? ToNullableLocalTime(this DateTime? dDate)
        {
            return dDate.HasValue ? dDate.Value.ToLocalTime() : (DateTime?)null;
        }
    }
}
