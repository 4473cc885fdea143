using System;
using System.Globalization;

namespace Utils {
	public static class DateUtils {
		/// <summary>
		/// Hours, minutes and seconds, e.g. "01:05:09"; a span that has run out gives "00:00:00".
		/// </summary>
		public static string formatTimeSpan(TimeSpan span) {
			if (span < TimeSpan.Zero) {
				span = TimeSpan.Zero;
			}
			return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
		}

		/// <summary>
		/// A Unix time in seconds, as the server sends it, to local time.
		/// </summary>
		public static DateTime timestampToDateTime(string timestamp) {
			long seconds = (long)double.Parse(timestamp, CultureInfo.InvariantCulture);
			return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
		}
	}
}
