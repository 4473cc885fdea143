/*
 * Returns Unity sprites by a composed name and caches them in a dictionary. The name joins sheet,
 * view, item, layer, component and sides with underscores. On a cache miss, the whole sheet is
 * loaded from Resources and every sprite in it is cached under its own name, so later lookups in
 * that sheet hit the cache. A sprite that is missing returns null and is not cached, so each later
 * request for it reloads the sheet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace  Utils.Sprites {
	public class SpriteLoader : Singleton<SpriteLoader> {

		private const String SPRITES_PATH = "Sprites/";

		private Dictionary<String, Sprite> sprites;

		protected SpriteLoader() {
			sprites = new Dictionary<String, Sprite>();
		}

		public Sprite getUiSprite(String view, String item){
			String name = _makeName(Sheet.UI, view, item);
			if(_loaded(name)){
				return sprites[name];
			} else{
				return _loadSprite(Sheet.UI, name, false);
			}
		}

		public Sprite getSprite(Sheet sheet, String view, String item=null, Layer layer=Layer.NA, String component=null, Side side=Side.None, Side otherSide=Side.None){
			String name = _makeName(sheet, view, item, layer, component, side, otherSide);
			if(_loaded(name)){
				return sprites[name];
			} else{
				bool debug = false;
				return _loadSprite(sheet, name, debug);
			}
		}

		private bool _loaded(String name){
			return sprites.ContainsKey(name);
		}

		private Sprite _loadSprite(Sheet sheet, String name, bool debug){
			String sheetName = sheet.ToString().ToLower();
			// The path uses the sheet's lowercase enum name, so Sheet.UI reads from "Sprites/ui".
			Sprite[] sprs = Resources.LoadAll<Sprite>(SPRITES_PATH+sheetName);
			Sprite spr = null;
			foreach(Sprite s in sprs){
				// load and cache all the sprites
				sprites[s.name] = s;
				// find the right one to send
				if(s.name == name){
					spr = s;
				}
			}
			if(spr == null && debug){
				Debug.Log("Sprite "+name+" not available in sheet "+sheetName);
			}
			return spr;
		}

		/// <summary>
		/// For example, sheet UI, view "menu", item "play" and side Left give "ui_menu_play_l".
		/// Null or NA parts are skipped.
		/// </summary>
		private String _makeName(Sheet sheet, String view, String item, Layer layer=Layer.NA, String component=null, Side side=Side.None, Side otherSide=Side.None){
			List<String> elements = new List<String>(){ sheet.ToString().ToLower() };
			if(view != null){
				elements.Add(view);
			}
			if(item != null){
				elements.Add(item);
			}
			if(layer != Layer.NA){
				elements.Add(layer.ToString().ToLower());
			}
			if(component != null){
				elements.Add(component);
			}
			addSide(ref elements, side);
			addSide(ref elements, otherSide);
			return String.Join("_", elements.ToArray());
		}

		private void addSide(ref List<String> elements, Side side){
			switch(side){
				case Side.Left: elements.Add("l"); break;
				case Side.Right: elements.Add("r"); break;
				// Enum values ordered above Right are appended by their lowercase name. Any other
				// unlisted value adds nothing.
				default: if(side > Side.Right){ elements.Add(side.ToString().ToLower()); } break;
			}
		}
	}
}
