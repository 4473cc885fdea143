/*
 * Loads a shop's JSON array from Resources by its name and turns each entry into a typed item
 * through a factory keyed by the same name.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UI.PCC.Shop;
using UnityEngine;

namespace Model.Shops
{	
	public class Shop
	{
		public readonly List<ShopItem> items;
		
		public Shop(string shop)
		{		
			var asset = Resources.Load<TextAsset>(shop);
			// A missing resource throws, which stops the shop from being created.
			if (asset == null) throw new MissingReferenceException("Shop data not found. (" +  shop + ".json)");
			
			
			var data = JSON.Parse(asset.text).AsArray;
			this.items = new List<ShopItem>();
			
			// Both looks shops get a StripItem first, so it sits at index 0, ahead of the JSON
			// items.
			if (shop.Equals("looks") || shop.Equals ("incrediLooks"))
			{
				items.Add(new StripItem());
			}
			
			foreach (JSONNode item in data){
				this.items.Add(this._itemFactory(item, shop));
			}
			
		}
		
		/// <summary>
		/// An unknown shop name throws only when its array has at least one entry; an empty array
		/// never reaches the factory.
		/// </summary>
		private ShopItem _itemFactory(JSONNode data, string shop)
		{
			if (shop.Equals("food")) return new FoodItem(data);
			
			if (shop.Equals("looks")) return new LooksItem((string)data["type"], data, ItemType.Normal);
			
			if (shop.Equals("moves")) return new MovesItem(data, ItemType.Normal);

			if (shop.Equals("incrediLooks")) return new LooksItem((string)data["type"], data, ItemType.Incredible);
			
			if (shop.Equals("incrediMoves")) return new MovesItem(data, ItemType.Incredible);			

			throw new UnityException("Invalid shop: " + shop);
		}
	}
}
