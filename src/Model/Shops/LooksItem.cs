/*
 * Looks shop item: picks its sprite sheet from its type and whether it is normal or incredible,
 * lets the pet try it on when clicked, and serializes itself with a tint supplied by the caller.
 */
using System;
using Utils.Sprites;
using UI;
using UI.PCC.Shop;
using UnityEngine;
using SimpleJSON;

namespace Model.Shops
{
	[Serializable]
	public class LooksItem : EquippableItem
	{		
		public readonly string type;
		public readonly string mask;
		public readonly Sheet spriteSheet;
							
		public LooksItem(String lookItemType, JSONNode data, ItemType itemType) : base(data, "looks", itemType)
		{											
			type = lookItemType;
			// The mask stays null when absent, and toJson then leaves it out.
			if (data["mask"] != null) mask = (string)data["mask"];
			var superPrefix = "Looks_";
			if (itemType == ItemType.Incredible) superPrefix += "Super";
			// The name is "Looks_", then "Super" for incredible items, then the capitalized type
			// and "s"; Enum.Parse throws if no Sheet member has that name, so every look type
			// needs a matching sheet.
			var sheetName = superPrefix + Utils.StringUtils.Capitalize(type) + "s";					
			spriteSheet = (Sheet)Enum.Parse(typeof(Sheet), sheetName);
		}
		
		public override void clickAction (ShopItemView itemView)
		{
			var UI = GameObject.FindWithTag("UI");
			var shopPanels = UI.GetComponent("ShopPanels") as ShopPanels;

			// Owned items can be tried on even when they are no longer affordable.
			if (isAffordable || hasPurchased){
				Singleton<User>.Instance.pet.tryOn(this);
				shopPanels.openLooksDetail(this);
			}
			else {
				shopPanels.closeAll();		
				var store = UI.GetComponent("Store") as IAP.Store;
				store.showPurchase();
			}
		}
			
		public bool hasAltLayer
		{
			get {
				// Skin is reported as having an alt layer without any sprite lookup.
				if (itemId == "skin") return true;
				
				// Lookups run in order: no part, left side, body, hips, left upper leg, then bear
				// side. The first sprite found stops the search, and any hit makes the result
				// true.
				var altLayer = Singleton<SpriteLoader>.Instance.getSprite(spriteSheet, "front", itemId, Layer.Alt);
					
				if (altLayer == null) 
					altLayer = Singleton<SpriteLoader>.Instance.getSprite(spriteSheet, "front", itemId, Layer.Alt, null, Side.Left);

				if (altLayer == null) 
					altLayer = Singleton<SpriteLoader>.Instance.getSprite(spriteSheet, "front", itemId, Layer.Alt, "body");
				
				if (altLayer == null) 
					altLayer = Singleton<SpriteLoader>.Instance.getSprite(spriteSheet, "front", itemId, Layer.Alt, "hips");

				if (altLayer == null) 
					altLayer = Singleton<SpriteLoader>.Instance.getSprite(spriteSheet, "front", itemId, Layer.Alt, "upperleg", Side.Left);
									
				if (altLayer == null) 
					altLayer = Singleton<SpriteLoader>.Instance.getSprite(spriteSheet, "front", itemId, Layer.Alt, null, Side.Bear);				

				return altLayer != null;
			}			
		}
		
		protected override Sheet store ()
		{			
			// Any type other than Normal uses the super looks sheet.
			if (itemType == ItemType.Normal)
				return Sheet.Store_Looks;			
			else			
				return Sheet.Store_SuperLooks;			
		}
		
		/// <summary>
		/// The tint is passed in because the item itself stores none.
		/// </summary>
		public JSONNode toJson(Tint tint)
		{
			JSONClass lookJson = new JSONClass();
			
			lookJson.Add("itemId", itemId);
			lookJson.Add("tint", tint.toJson());
			if (mask != null) lookJson.Add("mask", mask);
									
			return lookJson;
		}
	}		
}
