/*
 * Records which looks item fills each of four slots (hat, top, bottom, shoes), each paired with
 * its own Tint, plus the item last put on. Items are routed to slots by comparing their type with
 * the category keys, while JSON is read and written under the backpack slot keys, each slot
 * carrying its tint.
 */
using UnityEngine;
using Model.Shops;
using SimpleJSON;

namespace Model {
    using _ = Utils.JsonKeys.Backpack;

    [System.Serializable]
    public class Outfit {
        public LooksItem hat;
        public LooksItem top;
        public LooksItem bottom;
        public LooksItem shoes;
        public Tint headTint;
        public Tint topTint;
        public Tint bottomTint;
        public Tint shoeTint;

        /// <summary>
        /// Last item passed to wear; unwear does not clear it.
        /// </summary>
        private LooksItem _tryingOn;

        /// <summary>
        /// Slots stay null until worn; only the tints get defaults.
        /// </summary>
        public Outfit() {
            headTint = new Tint();
            topTint = new Tint();
            bottomTint = new Tint();
            shoeTint = new Tint();
        }

        /// <summary>
        /// Each tint is read from the tint key nested inside its slot's entry.
        /// </summary>
        public Outfit(JSONNode data, ItemType itemType) {
            hat = new LooksItem(_.HAT, data[_.HAT], itemType);
            top = new LooksItem(_.TOP, data[_.TOP], itemType);
            bottom = new LooksItem(_.BOTTOM, data[_.BOTTOM], itemType);
            shoes = new LooksItem(_.SHOES, data[_.SHOES], itemType);
            headTint = new Tint(data[_.HAT][_.TINT]);
            topTint = new Tint(data[_.TOP][_.TINT]);
            bottomTint = new Tint(data[_.BOTTOM][_.TINT]);
            shoeTint = new Tint(data[_.SHOES][_.TINT]);
        }

        public LooksItem tryingOn {
            get {
                return _tryingOn;
            }
        }

        public Tint tintForTryingOn {
            get {
                return tintForItem(_tryingOn);
            }
        }

        /// <summary>
        /// Returns the stored Tint object, so edits to it change the outfit; an item of any other
        /// type gets a new default Tint that is not kept.
        /// </summary>
        public Tint tintForItem(LooksItem item) {
            if (item.type == Utils.JsonKeys.Categories.HATS) {
                return headTint;
            }
            if (item.type == Utils.JsonKeys.Categories.TOPS) {
                return topTint;
            }
            if (item.type == Utils.JsonKeys.Categories.BOTTOMS) {
                return bottomTint;
            }
            if (item.type == Utils.JsonKeys.Categories.SHOES) {
                return shoeTint;
            }
            return new Tint();
        }

        /// <summary>
        /// An item of an unknown type fills no slot but still becomes tryingOn.
        /// </summary>
        public void wear(LooksItem item) {
            if (item.type == Utils.JsonKeys.Categories.HATS) {
                hat = item;
            }
            if (item.type == Utils.JsonKeys.Categories.TOPS) {
                top = item;
            }
            if (item.type == Utils.JsonKeys.Categories.BOTTOMS) {
                bottom = item;
            }
            if (item.type == Utils.JsonKeys.Categories.SHOES) {
                shoes = item;
            }
            _tryingOn = item;
        }

        public void unwear(LooksItem item) {
            if (item.type == Utils.JsonKeys.Categories.HATS) {
                hat = null;
            }
            if (item.type == Utils.JsonKeys.Categories.TOPS) {
                top = null;
            }
            if (item.type == Utils.JsonKeys.Categories.BOTTOMS) {
                bottom = null;
            }
            if (item.type == Utils.JsonKeys.Categories.SHOES) {
                shoes = null;
            }
        }

        /// <summary>
        /// Returns the item now in the slot the given item would occupy, possibly null; an unknown
        /// type is logged as an error and also yields null.
        /// </summary>
        public LooksItem itemWithSameType(LooksItem item) {
            if (item.type == Utils.JsonKeys.Categories.HATS) {
                return hat;
            }
            if (item.type == Utils.JsonKeys.Categories.TOPS) {
                return top;
            }
            if (item.type == Utils.JsonKeys.Categories.BOTTOMS) {
                return bottom;
            }
            if (item.type == Utils.JsonKeys.Categories.SHOES) {
                return shoes;
            }
            Debug.LogError("Could not find type of item: " + item);
            return null;
        }

        /// <summary>
        /// Empty slots are omitted, so an outfit with only a hat serializes to one key; each item
        /// writes itself together with its slot's tint.
        /// </summary>
        public JSONNode toJson() {
            var json = new JSONClass();
            if (hat != null) {
                json.Add(_.HAT, hat.toJson(headTint));
            }
            if (top != null) {
                json.Add(_.TOP, top.toJson(topTint));
            }
            if (bottom != null) {
                json.Add(_.BOTTOM, bottom.toJson(bottomTint));
            }
            if (shoes != null) {
                json.Add(_.SHOES, shoes.toJson(shoeTint));
            }
            return json;
        }
    }
}
