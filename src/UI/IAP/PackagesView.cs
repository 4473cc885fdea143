/*
 * Builds a horizontal row of pack views when the screen starts, sorted by ascending currency
 * amount, with one prefab spawned per frame inside a grid sized to fit them all. While this object
 * is enabled, the listed objects are hidden, and they are shown again when it is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Soomla.Store;

namespace UI.IAP {
	public class PackagesView : MonoBehaviour {
		private const int ITEM_WIDTH = 240;
		private const int ITEM_GAP = 24;
		private const int ITEM_HEIGHT = 320;

		public GameObject itemPrefab;
		public GameObject grid;

		public GameObject[] objectsToDisable;

		private IEnumerator Start () {
			int count = StoreInfo.CurrencyPacks.Count;
			List<VirtualCurrencyPack> packs = StoreInfo.CurrencyPacks;
			// Sorts StoreInfo's own list in place, smallest amount first.
			packs.Sort(delegate(VirtualCurrencyPack vcp1, VirtualCurrencyPack vcp2) {
				return vcp1.CurrencyAmount - vcp2.CurrencyAmount;
			});

			// Each slot is item width plus gap, so 4 packs give 4 * 264 = 1056, and the centring
			// offset is (1056 - 240) / 2 = 408.
			float width = count * (ITEM_WIDTH + ITEM_GAP);
			Vector3 offset = new Vector3((width - ITEM_WIDTH)/2, 0, 0);

			RectTransform rect = grid.GetComponent<RectTransform>();
			rect.sizeDelta = new Vector2(width, 0);

			Vector3 tempPos = rect.position;
			float scrollViewWidth = rect.parent.GetComponent<RectTransform>().sizeDelta.x;
			// Sets the grid's x to half of how far the row is wider than the parent scroll view,
			// e.g. (1056 - 800) / 2 = 128.
			tempPos.x = (width - scrollViewWidth)/2;
			rect.position = tempPos;

			for (int x = 0; x < count; x++) {
				Vector3 pos = new Vector3(x * (ITEM_WIDTH + ITEM_GAP), 0, 0);
				// With 4 packs the items land at x = -408, -144, 120 and 384, symmetric about the
				// grid's centre.
				Vector3 point = pos - offset;

				GameObject item = (GameObject)Instantiate(itemPrefab, point, Quaternion.identity);
				// Passing false keeps the computed point as the local position under the grid
				// instead of preserving world placement.
				item.transform.SetParent(grid.transform, false);

				PackageView packageView = item.GetComponent("PackageView") as PackageView;
				packageView.pack = packs[x];

				// Yields after each item, so the row fills in at one item per frame.
				yield return null;
			}

			yield break;
		}

		private void OnEnable() {
			foreach (GameObject obj in objectsToDisable) {
				if (obj != null) {
					obj.SetActive(false);
				}
			}
		}

		private void OnDisable() {
			foreach (GameObject obj in objectsToDisable) {
				if (obj != null && !obj.activeSelf) {
					obj.SetActive(true);
				}
			}
		}
	}
}
