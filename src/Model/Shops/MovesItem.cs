/*
 * Moves shop item: a click previews the move by giving the pet a new Pose built from this item and
 * opening the moves detail panel. If the item is neither affordable nor owned, the click opens the
 * purchase screen instead.
 */
using System;
using UI.PCC.Shop;
using UnityEngine;
using SimpleJSON;
using IAP;
using Utils.Sprites;

namespace Model.Shops
{	
	[Serializable]
	public class MovesItem : EquippableItem
	{		
		public readonly int level;
		
		public MovesItem(JSONNode data, ItemType itemType) : base(data, "moves", itemType)
		{									
			level = data["level"].AsInt;
		}
		
		protected override Sheet store ()
		{
			// Any type other than Normal uses the super moves sheet.
			if (itemType == ItemType.Normal) {
				return Sheet.Store_Moves;
			}else{
				return Sheet.Store_SuperMoves;
			}			
		}

		public override void clickAction (ShopItemView itemView)
		{
			var UI = GameObject.FindWithTag("UI");
			var shopPanels = UI.GetComponent("ShopPanels") as ShopPanels;

			if (isAffordable || hasPurchased){
				// A fresh Pose starts at speed 1.0, so each click resets any speed chosen earlier.
				var pose = new Pose(this);
				Singleton<User>.Instance.pet.pose = pose;
				shopPanels.openMovesDetail(this);
			}
			else {
				shopPanels.closeAll();		
				var store = UI.GetComponent("Store") as IAP.Store;
				store.showPurchase();
			}	
		}
	}		
}
