/*
 * Draws one piece of clothing on three stacked sprite layers (main, none and alt), each through
 * the SpriteRenderer of its own child object. Each property setter stores its value and refreshes
 * only its own aspect: sprites, tints, alpha or placement. The refresh helpers do nothing until
 * Start has cached the renderers, so Start replays all four refreshes once, and values set before
 * then are applied at that point. Sprites come from the shared SpriteLoader, keyed by sheet,
 * sprite view, item id, layer, component and the two sides. The item setter also restores the
 * sides captured at Start, then lets Incredible hats and the skin item take their side from the
 * active pet.
 */
using UnityEngine;
using Model;
using Model.Shops;
using Utils.Sprites;
using UI.PCC.Shop;
using UI.PetSelect;

namespace UI.PCC.Looks {
	public class ClothingItemView : MonoBehaviour {
		public GameObject mainLayer;
		public GameObject noneLayer;
		public GameObject altLayer;
		public Utils.Sprites.Side side;
		public Utils.Sprites.Side otherSide;
		public string component;

		private SpriteRenderer _mainRenderer;
		private SpriteRenderer _noneRenderer;
		private SpriteRenderer _altRenderer;
		private string _spriteView;
		/// <summary>
		/// Gates every refresh helper, because the renderer fields are null until Start has cached
		/// them.
		/// </summary>
		private bool _started = false;

		/// <summary>
		/// Sides as configured before Start; the item setter restores them so a pet-specific side
		/// from an earlier item does not carry over to the next one.
		/// </summary>
		private Utils.Sprites.Side _startingSide;
		private Utils.Sprites.Side _startingOtherSide;
		
		void Start () {
			_mainRenderer = mainLayer.gameObject.GetComponent<SpriteRenderer>();
			_noneRenderer = noneLayer.gameObject.GetComponent<SpriteRenderer>();
			_altRenderer = altLayer.gameObject.GetComponent<SpriteRenderer>();
			_started = true;

			_startingSide = side;
			_startingOtherSide = otherSide;


			_updateSprites();
			_updateTints();
			_updateAlphas();
			_updateOffsets();
		}
		
		public string spriteView {
			get {
				return _spriteView;
			}
			set {
				_spriteView = value;
				_updateSprites();
			}
		}
		
		private LooksItem _item;
		public Model.Shops.LooksItem item {
			get {
				return _item;
			}
			set {
				_item = value;
				// Before Start the saved sides have not been captured yet, so the reset is
				// skipped.
				if (_started) {
					side = _startingSide;
					otherSide = _startingOtherSide;
				}

				// Masks
				var maskTransform = transform.parent.FindChild("Head Mask");
				// The head mask is a sibling named "Head Mask"; without one, mask handling is
				// skipped entirely.
				if (maskTransform != null) {
					var headMask = maskTransform.gameObject.GetComponent("SpriteMask") as SpriteMask;
					var masked = false;
					if (_item != null && _item.type == "hat" && _item.itemType == ItemType.Incredible) {
						var activePet = Singleton<User>.Instance.pet;
						// In the Petwalk scene the pet being dressed is the show entrant's pet,
						// not the user's own pet.
						if (Application.loadedLevelName == "Petwalk") {
							activePet = Singleton<Model.Petwalk.Petwalk>.Instance.entrant.pet;
						}
						side = activePet.petSide;
						if (_item.mask != null) {
							masked = true;
							// The mask sprite comes from the pet's own sheet, with no layer,
							// component or sides.
							headMask.sprite = Singleton<SpriteLoader>.Instance.getSprite(activePet.spriteSheet, _spriteView, item.mask, Layer.NA, null, Utils.Sprites.Side.None, Utils.Sprites.Side.None);
						}
					}
					// Disabled for any item that is not a masked Incredible hat, including null,
					// which clears a mask left by a previous hat.
					headMask.enabled = masked;
				}

				// Skin
				if (_item != null && _item.itemId == "skin") {

					var activePet = Singleton<User>.Instance.pet;
					if (Application.loadedLevelName == "Petwalk") {
						activePet = Singleton<Model.Petwalk.Petwalk>.Instance.entrant.pet;
					}

					// A Left or Right side moves to otherSide before side takes the pet's side;
					// for example, side Left becomes otherSide Left, and side becomes
					// activePet.petSide.
					if (side == Utils.Sprites.Side.Left || side == Utils.Sprites.Side.Right) {
						otherSide = side;
					}
					side = activePet.petSide;

				}

				_updateSprites();
			}
		}
		
		private Tint _tint;
		public Model.Tint tint {
			get {
				return _tint;
			}
			set {
				_tint = value;
				_updateTints();
			}
		}
		
		private float _alpha;
		public float alpha {
			get {
				return _alpha;
			}
			set {
				_alpha = value;
				_updateAlphas();
			}
		}
		
		private Model.SinglePetClothingItem _clothing;
		public Model.PetClothingItem clothing {
			get {
				return _clothing;
			}
			set {
				if (value != null && value.GetType() == typeof(Model.SinglePetClothingItem)) {
					_clothing = (Model.SinglePetClothingItem)value;
					_updateOffsets();
				}
			}
		}
		
		/// <summary>
		/// A null item yields a null sprite, which blanks that layer's renderer.
		/// </summary>
		private Sprite _getSprite(Layer layer) {
			if (_item == null) {
				return null;
			} else {
				// An empty component is stored back as null, so the loader receives null rather
				// than an empty string.
				if (string.IsNullOrEmpty(component)) {
					component = null;
				}
				return Singleton<SpriteLoader>.Instance.getSprite(_item.spriteSheet, _spriteView, _item.itemId, layer, component, side, otherSide);
			}
		}
		
		private void _updateSprites() {
			if (_started) {
				_mainRenderer.sprite = _getSprite(Layer.Main);
				_noneRenderer.sprite = _getSprite(Layer.None);
				_altRenderer.sprite = _getSprite(Layer.Alt);
			}
		}
		
		/// <summary>
		/// Tints are skipped while no tint is set; the alpha channel comes from _alpha.
		/// </summary>
		private void _updateTints() {
			if (_started && _tint != null) {
				_mainRenderer.color = new Color(_tint.main.r, _tint.main.g, _tint.main.b, _alpha);
				_altRenderer.color = new Color(_tint.alt.r, _tint.alt.g, _tint.alt.b, _alpha);
				if (_item != null) {
					// The none layer takes the main tint only for hats and tops; for other types
					// it keeps its current colour.
					if (_item.type.Equals("hat") || _item.type.Equals("top")) {
						_noneRenderer.color = new Color(_tint.main.r, _tint.main.g, _tint.main.b, _alpha);
					}
				}
			}
		}
		
		private void _updateAlphas() {
			if (_started) {
				_setAlpha(_mainRenderer);
				_setAlpha(_altRenderer);
				_setAlpha(_noneRenderer);
			}
		}
		
		private void _updateOffsets() {
			if (_started && _clothing != null) {
				// The existing z is kept so the part's draw depth is unchanged.
				transform.localPosition = new Vector3(_clothing.offset.x, _clothing.offset.y, transform.localPosition.z);
				transform.localScale = new Vector3(_clothing.scale.x, _clothing.scale.y, 1f);
			}
		}
		
		/// <summary>
		/// Only the alpha channel changes, so the tint's RGB stays as set by _updateTints.
		/// </summary>
		private void _setAlpha(SpriteRenderer renderer) {
			Color color = renderer.color;
			color.a = _alpha;
			renderer.color = color;
		}
	}
}
