// Stand-in for the colour picker asset's ColorPicker.HSBColor: a hue/saturation/brightness colour.
using System;
using UnityEngine;

namespace ColorPicker {
	/// <summary>
	/// All parts run from 0 to 1; hue 0 and 1 are both red.
	/// </summary>
	[Serializable]
	public struct HSBColor {
		public float h;
		public float s;
		public float b;
		public float a;

		public HSBColor(float h, float s, float b, float a) {
			this.h = h;
			this.s = s;
			this.b = b;
			this.a = a;
		}

		public HSBColor(float h, float s, float b) : this(h, s, b, 1f) {
		}

		/// <summary>
		/// Hue wraps round; the other parts are clamped to 0..1.
		/// </summary>
		public Color ToColor() {
			float hue = h - (float)Math.Floor(h);
			float sat = clamp01(s);
			float bri = clamp01(b);
			float sector = hue * 6f;
			int i = (int)sector % 6;
			float f = sector - (float)Math.Floor(sector);
			float p = bri * (1f - sat);
			float q = bri * (1f - sat * f);
			float t = bri * (1f - sat * (1f - f));
			switch (i) {
			case 0: return new Color(bri, t, p, clamp01(a));
			case 1: return new Color(q, bri, p, clamp01(a));
			case 2: return new Color(p, bri, t, clamp01(a));
			case 3: return new Color(p, q, bri, clamp01(a));
			case 4: return new Color(t, p, bri, clamp01(a));
			default: return new Color(bri, p, q, clamp01(a));
			}
		}

		private static float clamp01(float value) {
			return value < 0f ? 0f : value > 1f ? 1f : value;
		}
	}
}
