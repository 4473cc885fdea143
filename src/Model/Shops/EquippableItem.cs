using System;
using UnityEngine;
using Soomla.Store;
using SimpleJSON;

namespace Model.Shops
{
	
	[Serializable]
	public abstract class EquippableItem : ShopItem
	{		
		/// <summary>
		/// Owned and equipped state is not cached here; each getter asks StoreInventory by itemId.
		/// </summary>
		protected ItemType _itemType;

		public ItemType itemType { get{ return _itemType; } }
		
		public override bool isEquipped{ get{ return StoreInventory.IsVirtualGoodEquipped(itemId); } }
		
		public override bool isPurchasable{ 
			get{ 
				// An item can be bought only while its balance is zero, so an owned item is not
				// offered again.
				return StoreInventory.GetItemBalance(itemId) == 0; 
			} 
		}
		
		public EquippableItem(JSONNode data, string shop, ItemType itemType) : base(data, shop)
		{
			_itemType = itemType;	
		}
		
		public void equip()
		{						
			StoreInventory.EquipVirtualGood(itemId);
		}
		
		public void unequip()
		{
			StoreInventory.UnEquipVirtualGood(itemId);
		}	
		
		/// <summary>
		/// Using an equippable item means equipping it.
		/// </summary>
		public override void use()
		{
			equip();
		}		
	}
	
}
