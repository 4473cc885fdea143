/*
 * Pseudo item placed at the head of the looks shops; clicking it strips the pet. Both its sheet
 * and its sprite come from the pet's current sprite sheet.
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
	public class StripItem : ShopItem
	{	
		public StripItem ()
		{
		}
		
		public override Sprite sprite
		{
			// Shows the front "ref" sprite from whatever sheet the pet uses now.
			get{ return Singleton<SpriteLoader>.Instance.getSprite(store(), "front", "ref", Layer.NA); }
		}
		
		public bool isAffordable{ get{ return true; } }
		
		public bool hasPurchased{ get{ return false; } }			
		
		public override void clickAction (ShopItemView itemView)
		{						
			Singleton<User>.Instance.pet.strip();	
		}				
		
		/// <summary>
		/// The sheet follows the pet rather than a fixed store sheet.
		/// </summary>
		protected override Sheet store ()
		{
			return Singleton<User>.Instance.pet.spriteSheet;
		}
	}
}
