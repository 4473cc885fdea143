/*
 * Converts between Unity colours and six-digit hex text, without alpha.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Utils {
	public static class ColorUtils {
		/// <summary>
		/// Reads "RRGGBB", with or without a leading '#'; anything else gives white.
		/// </summary>
		public static Color HexToColor(string hex) {
			if (hex == null) {
				return Color.white;
			}
			hex = hex.TrimStart('#');
			int rgb;
			if (hex.Length != 6 || !int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb)) {
				return Color.white;
			}
			// Example: "#FF8000" gives rgb 0xFF8000, so red is 255/255 = 1, green is 0x80 =
			// 128/255 ≈ 0.502, blue is 0, and alpha is 1.
			return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f);
		}

		public static string ColorToHex(Color color) {
			// Each channel is scaled, rounded and clamped, so 0.502 gives 128 ("80") and 1.2 gives
			// "FF"; there is no leading '#'.
			return _byte(color.r).ToString("X2") + _byte(color.g).ToString("X2") + _byte(color.b).ToString("X2");
		}

		private static int _byte(float channel) {
			return Math.Clamp((int)Math.Round(channel * 255f), 0, 255);
		}
	}
}
