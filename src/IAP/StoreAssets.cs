/*
 * Supplies the Soomla store with its catalog, built from JSON arrays stored as Unity Resources
 * text assets. One currency, KIPPs, is defined in code; goods come from the food, looks, moves,
 * incrediLooks and incrediMoves arrays, with food becoming single-use goods and the rest
 * equippable goods, all priced in KIPPs, while currency packs come from the iap array and are
 * bought through the platform market. Categories are built from the same five arrays, so each
 * category takes its resource name and lists exactly the itemIds of the goods built from it.
 */
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;
using SimpleJSON;

namespace IAP {

    public class StoreAssets : IStoreAssets {

        public const string KIPP_CURRENCY_ITEM_ID = "currency_kipp";

        public static VirtualCurrency KIPPS_CURRENCY = new VirtualCurrency(
            //Currency name
            "KIPPs",

            //Currency description
            "",

            //Currency item id
            KIPP_CURRENCY_ITEM_ID
        );

        public int GetVersion() {
            return 1;
        }

        public VirtualCurrency[] GetCurrencies() {
            return new VirtualCurrency[] { KIPPS_CURRENCY };
        }

        /// <summary>
        /// Each array is loaded and parsed again on every call, and goods are appended in the fixed
        /// order food, looks, moves, incrediLooks, incrediMoves.
        /// </summary>
        public VirtualGood[] GetGoods() {
            List<VirtualGood> items = new List<VirtualGood>();
            JSONArray foods = _loadArray("food");
            foreach (JSONNode data in foods) {
                items.Add(_createSingleUseGood(data));
            }
            JSONArray looks = _loadArray("looks");
            foreach (JSONNode data in looks) {
                items.Add(_createEquippableGood(data));
            }
            JSONArray moves = _loadArray("moves");
            foreach (JSONNode data in moves) {
                items.Add(_createEquippableGood(data));
            }
            JSONArray incrediLooks = _loadArray("incrediLooks");
            foreach (JSONNode data in incrediLooks) {
                items.Add(_createEquippableGood(data));
            }
            JSONArray incrediMoves = _loadArray("incrediMoves");
            foreach (JSONNode data in incrediMoves) {
                items.Add(_createEquippableGood(data));
            }
            return items.ToArray();
        }

        public VirtualCurrencyPack[] GetCurrencyPacks() {
            JSONArray iap = _loadArray("iap");
            List<VirtualCurrencyPack> packs = new List<VirtualCurrencyPack>();
            foreach (JSONNode data in iap) {
                packs.Add(_createPack(data));
            }
            return packs.ToArray();
        }

        /// <summary>
        /// Category names are the resource names themselves, such as "looks", not the local
        /// variable names like outfits.
        /// </summary>
        public VirtualCategory[] GetCategories() {
            VirtualCategory food = _createCategory("food");
            VirtualCategory outfits = _createCategory("looks");
            VirtualCategory moves = _createCategory("moves");
            VirtualCategory incrediOutfits = _createCategory("incrediLooks");
            VirtualCategory incrediMoves = _createCategory("incrediMoves");
            return new VirtualCategory[] { food, outfits, moves, incrediOutfits, incrediMoves };
        }

        /// <summary>
        /// Derives every id and name from the kipps amount. Example: an entry with kipps 500 and
        /// price 0.99 yields name and description "500 KIPPs", item id "kipps_500" and market
        /// product id "500_kipps", granting 500 of the KIPP currency. Two entries with the same
        /// kipps amount would produce the same ids.
        /// </summary>
        private VirtualCurrencyPack _createPack(JSONNode data) {
            int kipps = data["kipps"].AsInt;
            string kippsString = kipps.ToString();
            float price = data["price"].AsFloat;
            string name = kippsString + " KIPPs";
            string description = name;
            string itemId = "kipps_" + kippsString;
            string marketItemId =  kippsString + "_kipps";
            PurchaseWithMarket purchase = new PurchaseWithMarket(marketItemId, price);
            return new VirtualCurrencyPack(name, description, itemId, kipps, KIPP_CURRENCY_ITEM_ID, purchase);
        }


        private VirtualGood _createSingleUseGood(JSONNode data) {
            string id = (string)data["itemId"];
            string name = (string)data["name"];
            string desc = name;
            int price = data["price"].AsInt;
            PurchaseType purchase = new PurchaseWithVirtualItem(KIPP_CURRENCY_ITEM_ID, price);
            return new SingleUseVG(name, desc, id, purchase);
        }

        /// <summary>
        /// Uses Soomla's CATEGORY equipping model, under which one good per category is equipped at
        /// a time; GetCategories supplies those categories from the same arrays.
        /// </summary>
        private VirtualGood _createEquippableGood(JSONNode data) {
            string id = (string)data["itemId"];
            string name = (string)data["name"];
            string desc = name;
            int price = data["price"].AsInt;
            PurchaseType purchase = new PurchaseWithVirtualItem(KIPP_CURRENCY_ITEM_ID, price);
            return new EquippableVG(EquippableVG.EquippingModel.CATEGORY, name, desc, id, purchase);
        }

        private VirtualCategory _createCategory(string resource) {
            JSONArray items = _loadArray(resource);
            List<string> itemIds = new List<string>();
            foreach (JSONNode data in items) {
                itemIds.Add((string)data["itemId"]);
            }
            return new VirtualCategory(resource, itemIds);
        }

        /// <summary>
        /// Resources.Load takes the name without the .json extension; a missing asset throws
        /// MissingReferenceException, which aborts whichever catalog method asked for it.
        /// </summary>
        private JSONArray _loadArray(string resource) {
            TextAsset text = Resources.Load<TextAsset>(resource);
            if (text == null) {
                throw new MissingReferenceException("Data resource not found. (" + resource + ".json)");
            } else {
                return JSON.Parse(text.text).AsArray;
            }
        }
    }
}
