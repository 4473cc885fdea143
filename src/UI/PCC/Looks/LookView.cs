/*
 * Dresses a whole pet through five ClothingView components: head, body, legs and the two feet.
 * OnEnable gathers them in a fixed order, and _setOutfit and _setTint address them by index.
 * Update polls for changes each frame, by scene: the Petwalk entrant, the user's pet in PCC and
 * DanceHero, or the enclosing WhichPet in PetSelect. It reapplies the outfit and tint only when
 * the matching change flag is raised. The outfit setter applies both at once.
 */
using UnityEngine;
using System.Collections.Generic;
using Model;
using Model.Shops;
using UI.PetSelect;
using Model.Petwalk;

namespace UI.PCC.Looks {
public class LookView : MonoBehaviour {

	public GameObject head;
	public GameObject body;
	public GameObject legs;
	public GameObject leftFoot;
	public GameObject rightFoot;
	public string spriteView;

	/// <summary>
	/// Index order is fixed: 0 head, 1 top, 2 bottom, 3 left foot, 4 right foot. An entry is null
	/// when the named component is missing, which is why the setters check each view.
	/// </summary>
	private List<ClothingView> _views;

	void OnEnable() {
		_views = new List<ClothingView>();
		_views.Add(head.GetComponent("SingleClothingView") as SingleClothingView);
		_views.Add(body.GetComponent("TopClothingView") as TopClothingView);
		_views.Add(legs.GetComponent("BottomClothingView") as BottomClothingView);
		_views.Add(leftFoot.GetComponent("SingleClothingView") as SingleClothingView);
		_views.Add(rightFoot.GetComponent("SingleClothingView") as SingleClothingView);
		
		foreach (ClothingView view in _views) {
			view.spriteView = spriteView;
		}
	}

	void Update() {

		if (Application.loadedLevelName == "Petwalk") {
			if (Singleton<Petwalk>.Instance.isShow && Singleton<Petwalk>.Instance.entrant != null) {
				Outfit outfit = Singleton<Petwalk>.Instance.entrant.outfit;
				
				string parentName = this.transform.parent.gameObject.name;
				// A pet whose parent is named "PosePet" is redressed every frame during a show;
				// other pets are redressed only when the entrant changes.
				if (Singleton<Petwalk>.Instance.entrantChanged || parentName == "PosePet") {
					_setOutfit(outfit);
					_setTint(outfit);
				}
			}
			
		} else if (Application.loadedLevelName == "PCC" || Application.loadedLevelName == "DanceHero") {
			var pet = Singleton<User>.Instance.pet;
			// The outfit and tint flags are checked separately, so a tint-only change leaves the
			// items in place.
			if (pet.outfitChanged) {
				_setOutfit(pet.outfit);
			}
			if (pet.tintChanged) {
				_setTint(pet.outfit);
			}

		} else if (Application.loadedLevelName == "PetSelect") {
			//Kinda hacky, but we need some way to select the correct petBaseName.
			WhichPet whichPet = this.GetComponentInParent<WhichPet>();
			if (whichPet != null && whichPet.changed) {
				_setOutfit(whichPet.outfit);
				_setTint(whichPet.outfit);
			}
		
		}
	}

	public Model.Outfit outfit {
		set {
			_setOutfit(value);
			_setTint(value);
		}
	}

	private float _alpha;
	public float alpha {
		get {
			return _alpha;
		}
		set {
			_alpha = value;
			if (_views != null) {
				foreach (ClothingView view in _views) {
					if (view != null) {
						view.alpha = _alpha;
						
					}
				}
			}
		}
	}
	
	private void _setOutfit(Model.Outfit outfit) {
		if (_views != null) {
			// A null outfit clears the item on every view but leaves the tints as they were.
			if (outfit == null) {
				foreach (ClothingView view in _views) {
					if (view != null) {
						view.item = null;
					}
				}
			} else {
				// The pet base selects per-pet placement data. It is the user's pet by default; in
				// PetSelect it is the first pet, or the WhichPet's base when one is found; in
				// Petwalk it is the entrant's pet.
				string petBase = Singleton<User>.Instance.pet.baseName;
				if (Application.loadedLevelName == "PetSelect") {
					petBase = Singleton<Pets>.Instance.get(0).baseName;
					WhichPet whichPet = this.GetComponentInParent<WhichPet>();
					if (whichPet != null) {
						petBase = whichPet.petBaseName;
					}
				}

				if (Application.loadedLevelName == "Petwalk") {
					petBase = Singleton<Petwalk>.Instance.entrant.pet.baseName;
				}

				var clothing = Singleton<Pets>.Instance.clothingForPet(petBase, spriteView);
				_setItemOnView(_views[0], outfit.hat, clothing.hat);
				_setItemOnView(_views[1], outfit.top, clothing.top);
				_setItemOnView(_views[2], outfit.bottom, clothing.bottom);
				// Both feet get the same shoes item but separate left and right placement data.
				_setItemOnView(_views[3], outfit.shoes, clothing.leftShoe);
				_setItemOnView(_views[4], outfit.shoes, clothing.rightShoe);
			}
		}
	}
	
	private void _setTint(Model.Outfit outfit) {
		if (outfit != null && _views != null) {
			_setTintOnView(_views[0], outfit.headTint);
			_setTintOnView(_views[1], outfit.topTint);
			_setTintOnView(_views[2], outfit.bottomTint);
			_setTintOnView(_views[3], outfit.shoeTint);
			_setTintOnView(_views[4], outfit.shoeTint);
		}
	}
	
	private void _setItemOnView(ClothingView view, Model.Shops.LooksItem item, Model.PetClothingItem clothing) {
		if (view != null) {
			// Clothing goes first, so the updateViews triggered by the item setter pushes the new
			// placement along with the new item.
			view.clothing = clothing;
			view.item = item;
		}
	}
	
	private void _setTintOnView(ClothingView view, Model.Tint tint) {
		if (view != null) {
			view.tint = tint;
		}
	}
}
}
