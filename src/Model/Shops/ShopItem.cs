using System;
using SimpleJSON;
using Soomla.Store;
using UnityEngine;
using UI.PCC.Shop;
using Utils.Sprites;

namespace Model.Shops
{
	/// <summary>
	/// One entry of a shop, bought with KIPPs through the store inventory under its itemId.
	/// </summary>
	[Serializable]
	public abstract class ShopItem
	{
		public readonly string itemId;
		public readonly string name;
		public readonly int price;

		protected ShopItem()
		{
		}

		protected ShopItem(JSONNode data, string shop)
		{
			itemId = (string)data["itemId"];
			name = (string)data["name"];
			price = data["price"].AsInt;
		}

		public virtual Sprite sprite
		{
			get{ return Singleton<SpriteLoader>.Instance.getSprite(store(), itemId); }
		}

		public virtual bool isAffordable
		{
			get{ return Singleton<User>.Instance.kipps >= price; }
		}

		public virtual bool hasPurchased
		{
			get{ return StoreInventory.GetItemBalance(itemId) > 0; }
		}

		public virtual bool isPurchasable
		{
			get{ return true; }
		}

		public virtual bool isEquipped
		{
			get{ return false; }
		}

		/// <summary>
		/// A single-use item is used up.
		/// </summary>
		public virtual void use()
		{
			StoreInventory.TakeItem(itemId, 1);
		}

		public void buy()
		{
			if (isPurchasable)
			{
				StoreInventory.BuyItem(itemId);
			}
		}

		// The gestures on an item's view; an item type that takes one overrides it.
		public virtual void clickAction(ShopItemView itemView)
		{
		}

		public virtual void downAction(ShopItemView itemView)
		{
		}

		public virtual void dragAction(ShopItemView itemView)
		{
		}

		public virtual void upAction(ShopItemView itemView)
		{
		}

		protected abstract Sheet store();
	}
}
