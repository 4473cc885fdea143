/*
 * Singleton that builds all five shops in its constructor, so any missing or invalid shop data
 * fails its creation. After that it answers list lookups by shop name and ItemType. The lists it
 * returns belong to the shops themselves, so changes made by a caller are seen by every other
 * user.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;
using SimpleJSON;
using UI;
using UI.PCC.Shop;
using UnityEngine;

namespace Model.Shops
{		
	public class Shops : Singleton<Shops>
	{
		private Shop _food;
		private Shop _looks;
		private Shop _moves;	
		private Shop _incrediLooks;	
		private Shop _incrediMoves;			
		
		protected Shops()
		{
			_food = new Shop("food");
			_looks = new Shop("looks");
			_moves = new Shop("moves");	
			_incrediLooks = new Shop("incrediLooks");	
			_incrediMoves = new Shop("incrediMoves");
		}
		
		/// <summary>
		/// "food" ignores itemType, and "looks" and "moves" give the incredible list only for
		/// Incredible. Any other name, including "incrediLooks", returns null.
		/// </summary>
		public List<ShopItem> itemsForShop(string name, ItemType itemType)
		{
			if (name.Equals("food"))
			{
				return foodItems;			
			}
			else if (name.Equals("looks"))
			{
				if (itemType == ItemType.Incredible)
				{
					return incrediLooksItems;			
				}
									
				return looksItems;
			}
			else if (name.Equals("moves"))
			{
				if (itemType == ItemType.Incredible)
				{
					return incrediMovesItems;			
				}
				
				return movesItems;
			}
			
			return null;		
		}	
		
		public List<ShopItem> foodItems
		{
			get{ return _food.items; }
		}
		
		public List<ShopItem> looksItems
		{
			get{ return _looks.items; }
		}
		
		public List<ShopItem> movesItems
		{
			get{ return _moves.items; }
		}
		
		public List<ShopItem> incrediLooksItems
		{
			get{ return _incrediLooks.items; }
		}
		
		public List<ShopItem> incrediMovesItems
		{
			get{ return _incrediMoves.items; }
		}
	}	
}
