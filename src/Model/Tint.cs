/*
 * Pairs a main and an alternate color, defaulting to blue and pink, and converts them to and from
 * hex strings under JSON keys.
 */
using UnityEngine;
using SimpleJSON;

namespace Model {
    using _ = Utils.JsonKeys.Tint;

    [System.Serializable]
    public class Tint {
        public Color main = new Color(47f/255, 107f/255, 1f); // Blue
        public Color alt = new Color(214f/255, 85f/255, 162f/255); // Pink

        public Tint() {}

        /// <summary>
        /// Copies both colors; Color is a struct, so nothing is shared.
        /// </summary>
        public Tint(Tint tint) {
            main = tint.main;
            alt = tint.alt;
        }

        /// <summary>
        /// Null data keeps both defaults.
        /// </summary>
        public Tint(JSONNode data) {
            if (data != null) {
                main = Utils.ColorUtils.HexToColor(data[_.MAIN]);
                alt = Utils.ColorUtils.HexToColor(data[_.ALT]);
            }
        }

        public JSONNode toJson() {
            return new JSONClass {
                { _.MAIN, Utils.ColorUtils.ColorToHex(main) },
                { _.ALT, Utils.ColorUtils.ColorToHex(alt) }
            };
        }
    }
}
