/*
 * Drives food items in the shop: pressing an affordable item moves the scene's one "Food"-tagged
 * object above the item view and starts a drag on it. Later drag and release events go to that
 * same object. An unaffordable item closes the shop panels and opens the purchase screen instead.
 */
using UnityEngine;
using UI.PCC.Food;
using SimpleJSON;
using Model;
using UI.PCC.Shop;
using Utils.Sprites;
using IAP;

namespace Model.Shops
{	
	public class FoodItem : ShopItem 
	{		
		private const float VERTICAL_OFFSET = 0.15f;
		
		public readonly float nutrition;
		
		private Food _food;
		
		public FoodItem(JSONNode data) : base(data, "food") 
		{			
			nutrition = data["nutrition"].AsFloat;				
		}
		
		public override void downAction (ShopItemView itemView)
		{
			var UI = GameObject.FindWithTag("UI");
			var shopPanels = UI.GetComponent("ShopPanels") as ShopPanels;
			
			if (isAffordable){
				var foodObj = GameObject.FindWithTag("Food");
				// With no tagged Food object in the scene the press does nothing.
				if (foodObj == null) {
					return;
				}			
				
				_food = foodObj.GetComponent("Food") as Food;	
				
				// If the food is already being dragged, it is neither moved nor restarted.
				if (!_food.dragging){					
					var pos = itemView.transform.position;
					// Lifts the food 0.15 world units above the item view.
					pos.y += VERTICAL_OFFSET;
					foodObj.transform.position = pos;
					_food.sprite = sprite;
					_food.foodItem = this;
					_food.fireMouseDown();
				}
			}
			else{
				shopPanels.closeAll();		
				var store = UI.GetComponent("Store") as IAP.Store;
				store.showPurchase();
			}
		}
		
		public override void dragAction (ShopItemView itemView)
		{
			// _food stays null until an affordable press has found the Food object, so earlier
			// drags are ignored.
			if (_food != null)
				_food.fireMouseDrag();
		}
		
		public override void upAction (ShopItemView itemView)
		{
			if (_food != null)
				_food.fireMouseUp();
		}
		
		protected override Sheet store ()
		{						
			return Sheet.Store_Food;
		}
	}
}
