/*
 * Defines the pet model and the per-pet clothing placement data loaded from a bundled "pets" JSON
 * resource. The Pets singleton parses that resource once, in its constructor, into a list of Pet
 * plus dictionaries of clothing views, laughs and default outfits keyed by each pet's base name
 * (the third element of its name list). A Pet keeps a normal and an incredible outfit, and
 * outfitType chooses which one outfit, tryOn, strip and lookJson act on. Changes are reported
 * through flags whose getters clear them, so each change is seen by one reader. unTryOn undoes the
 * item and tint that tryOn saved.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Utils;
using Utils.Sprites;
using Model.Shops;

namespace Model
{
	/// <summary>
	/// Built from static pet JSON with a three-part name; update later adds the server petId,
	/// emotions and premium name.
	/// </summary>
	[Serializable]
	public class Pet
	{
		/// <summary>
		/// Returned by speedForPose for a null pose or for a pose name with no stored speed.
		/// </summary>
		const float DEFAULT_SPEED = 0.5f;

		string _petId = string.Empty;
		public readonly string description;
		public readonly string package;
		public readonly bool premium;
		public readonly bool enabled;
		public readonly Color tint;

		List<string> _name;
		string _premiumName;
		string _sprite;
		Emotions _emotions;
		Outfit _normalOutfit;
		Outfit _incredibleOutfit;
		Pose _pose;
		Dictionary<string, float> _poseSpeeds;

		LooksItem _tryingOn;
		LooksItem _beforeTryingOn;
		Tint _beforeTryingOnTint;
		ItemType _outfitType;
		bool _outfitChanged;
		bool _poseChanged;
		bool _tintChanged;

		public Pet(JSONNode data)
		{
			// Slots 0 and 1 start empty and slot 2 holds the base name. baseName, Pets lookups and
			// json all read index 2, and the name setter accepts only three-element lists, which
			// keeps that index present.
			_name = new List<string>() { string.Empty, string.Empty, (string)data["name"] };
			description = (string)data["description"];
			package = (string)data["package"];
			// premium is true exactly when the string read from "package" is null.
			premium = (package == null);
			tint = ColorUtils.HexToColor((string)data["tint"]);
			_sprite = (string)data["sprite"];

			enabled = true;

			_emotions = new Emotions();

			_outfitType = ItemType.Normal;
		}

		public string petId
		{
			// Maps null to an empty string; update assigns _petId directly and does not pass
			// through this check.
			set
			{
				if (value != null)
				{
					_petId = value;
				}
				else
				{
					_petId = string.Empty;
				}
			}
		}

		/// <summary>
		/// Emotions are updated from the server only once the user has seen onboarding.
		/// _premiumName takes the "name" value, which nameString and json then prefer over the name
		/// list.
		/// </summary>
		public void update(JSONNode data)
		{
			_petId = (string)data["petId"];

			if (User.Instance.hasSeenOnboarding)
			{
				_emotions.update(data);
			}

			_premiumName = (string)data["name"];
		}

		/// <summary>
		/// Raises the outfit and tint flags so the next reader redraws the whole look, then calls
		/// emotions.login.
		/// </summary>
		public void reset()
		{
			_outfitChanged = true;
			_tintChanged = true;
			_emotions.login();
		}

		public List<string> name
		{
			get { return _name; }
			set { if (value != null && value.Count == 3) _name = value; }
		}

		public string baseName
		{
			get
			{
				if (_name != null && _name.Count > 2)
				{
					return _name[2];
				}

				return string.Empty;
			}
		}

		public string premiumName
		{
			get { return _premiumName; }
			set { _premiumName = value; }
		}

		/// <summary>
		/// Prefers the premium name; otherwise it joins the three parts, so ["", "", "Cat"] gives "
		/// Cat" with two leading spaces.
		/// </summary>
		public string nameString
		{
			get
			{
				if (_premiumName != null)
				{
					return _premiumName;
				}

				return string.Join(" ", _name.ToArray());
			}
		}

		public Emotions emotions
		{
			get { return _emotions; }
		}

		/// <summary>
		/// Switching the type raises both flags, because outfit now returns the other slot.
		/// </summary>
		public ItemType outfitType
		{
			get { return _outfitType; }
			set
			{
				_outfitType = value;
				_outfitChanged = true;
				_tintChanged = true;
			}
		}

		/// <summary>
		/// Reads and writes go to the slot chosen by outfitType; the setter raises both change
		/// flags through changed.
		/// </summary>
		public Outfit outfit
		{
			get
			{
				if (_outfitType == ItemType.Normal) return _normalOutfit;

				return _incredibleOutfit;
			}

			set
			{
				if (_outfitType == ItemType.Normal)
				{
					_normalOutfit = value;
				}
				else
				{
					_incredibleOutfit = value;
				}

				changed = true;
			}
		}

		public Outfit normalOutfit
		{
			get { return _normalOutfit; }
		}

		public Outfit incredibleOutfit
		{
			get { return _incredibleOutfit; }
		}

		public Side petSide
		{
			// The sprite string goes through Capitalize and must then name a Side member,
			// otherwise Enum.Parse throws.
			get { return (Side)Enum.Parse(typeof(Side), _sprite.Capitalize()); }
		}

		/// <summary>
		/// Acts only while an item is being tried on, and sets the main colour on the tint matching
		/// the item's type string. tryOn creates the current slot's outfit, so outfit is non-null
		/// here unless outfitType changed afterward. Any other type string changes no tint but
		/// still raises _tintChanged.
		/// </summary>
		public void tintCurrentMain(Color color)
		{
			if (_tryingOn != null)
			{
				if (_tryingOn.type == "hat") outfit.headTint.main = color;
				if (_tryingOn.type == "top") outfit.topTint.main = color;
				if (_tryingOn.type == "bottom") outfit.bottomTint.main = color;
				if (_tryingOn.type == "shoe") outfit.shoeTint.main = color;

				_tintChanged = true;
			}
		}

		/// <summary>
		/// Same as tintCurrentMain, but for the alternate colour.
		/// </summary>
		public void tintCurrentAlt(Color color)
		{
			if (_tryingOn != null)
			{
				if (_tryingOn.type == "hat") outfit.headTint.alt = color;
				if (_tryingOn.type == "top") outfit.topTint.alt = color;
				if (_tryingOn.type == "bottom") outfit.bottomTint.alt = color;
				if (_tryingOn.type == "shoe") outfit.shoeTint.alt = color;

				_tintChanged = true;
			}
		}

		/// <summary>
		/// Write-only: assigning any value, false included, sets both outfitChanged and tintChanged
		/// to true.
		/// </summary>
		public bool changed
		{
			set
			{
				outfitChanged = true;
				tintChanged = true;
			}
		}

		public bool outfitChanged
		{
			get
			{
				// Read-and-clear, like tintChanged and poseChanged: each reports a change once.
				bool tmp = _outfitChanged;
				_outfitChanged = false;
				return tmp;
			}

			set { _outfitChanged = value; }
		}

		public bool tintChanged
		{
			get
			{
				bool tmp = _tintChanged;
				_tintChanged = false;
				return tmp;
			}

			set { _tintChanged = value; }
		}

		public bool poseChanged
		{
			get
			{
				bool tmp = _poseChanged;
				_poseChanged = false;
				return tmp;
			}
		}

		/// <summary>
		/// Saves the current pose's speed under the pose name, creating the dictionary on first
		/// use; _pose must be set. For example, after storing "sit" at 0.8, speedForPose for a pose
		/// named "sit" returns 0.8, while an unknown name returns 0.5.
		/// </summary>
		public void storePose()
		{
			if (_poseSpeeds == null)
			{
				_poseSpeeds = new Dictionary<string, float>();
			}

			string key = _pose.name;
			_poseSpeeds[key] = _pose.speed;
		}

		public float speedForPose(Pose pose)
		{
			if (pose == null)
			{
				return DEFAULT_SPEED;
			}

			string key = pose.name;
			if (_poseSpeeds == null || !_poseSpeeds.ContainsKey(key))
			{
				return DEFAULT_SPEED;
			}

			return _poseSpeeds[key];
		}

		/// <summary>
		/// Copies a stored speed back onto the current pose; it does nothing when there is no pose
		/// or no stored entry for its name.
		/// </summary>
		public void setStoredPoseSpeed()
		{
			if (_pose == null)
			{
				return;
			}

			if (_poseSpeeds == null || !_poseSpeeds.ContainsKey(_pose.name))
			{
				return;
			}

			_pose.speed = _poseSpeeds[_pose.name];
		}

		/// <summary>
		/// Saves the tint for the item's slot and the same-type item being replaced, then wears the
		/// item in the current slot, creating an empty Outfit if there is none. When no outfit
		/// existed, no tint is saved, so unTryOn restores none. A mismatched item type is only
		/// logged and the item is still worn.
		/// </summary>
		public void tryOn(LooksItem item)
		{
			if (outfit != null)
			{
				_beforeTryingOnTint = new Tint(outfit.tintForItem(item));
			}

			if (item.itemType != _outfitType)
			{
				Debug.LogError("Incorrect item type " + item.itemType + " for " + item.name);
			}

			if (_outfitType == ItemType.Normal)
			{
				if (_normalOutfit == null)
				{
					_normalOutfit = new Outfit();
				}

				_beforeTryingOn = _normalOutfit.itemWithSameType(item);
				_normalOutfit.wear(item);
			}
			else
			{
				if (_incredibleOutfit == null)
				{
					_incredibleOutfit = new Outfit();
				}

				_beforeTryingOn = _incredibleOutfit.itemWithSameType(item);
				_incredibleOutfit.wear(item);
			}

			_tryingOn = item;
			_outfitChanged = true;
		}

		/// <summary>
		/// Removes the tried item and wears the replaced one again, if there was one. The saved
		/// tint is reapplied before _tryingOn is cleared, because tintCurrentMain and
		/// tintCurrentAlt act only while _tryingOn is set. The current slot must hold an outfit,
		/// which tryOn guarantees.
		/// </summary>
		public void unTryOn()
		{
			if (_outfitType == ItemType.Normal)
			{
				_normalOutfit.unwear(_tryingOn);
				if (_beforeTryingOn != null)
				{
					_normalOutfit.wear(_beforeTryingOn);
				}
			}
			else
			{
				_incredibleOutfit.unwear(_tryingOn);
				if (_beforeTryingOn != null)
				{
					_incredibleOutfit.wear(_beforeTryingOn);
				}
			}

			if (_beforeTryingOnTint != null)
			{
				tintCurrentMain(_beforeTryingOnTint.main);
				tintCurrentAlt(_beforeTryingOnTint.alt);
			}

			_beforeTryingOnTint = null;
			_tryingOn = null;
			_beforeTryingOn = null;
			_outfitChanged = true;
			_tintChanged = true;
		}

		public bool isPosing
		{
			get { return (_pose != null); }
		}

		public Pose pose
		{
			get { return _pose; }

			set
			{
				_pose = value;
				_poseChanged = true;
			}
		}

		/// <summary>
		/// Drops the current slot's outfit entirely, so lookJson then returns null for this type
		/// until something is worn again.
		/// </summary>
		public void strip()
		{
			if (_outfitType == ItemType.Normal)
			{
				_normalOutfit = null;
			}
			else
			{
				_incredibleOutfit = null;
			}

			_outfitChanged = true;
			_tryingOn = null;
		}

		public Sheet spriteSheet
		{
			// Builds "Pets_" plus the Capitalize result of the sprite string and parses it as a
			// Sheet member; headSprite takes its "front"/"button" sprite from that sheet.
			get { return (Sheet)Enum.Parse(typeof(Sheet), "Pets_" + _sprite.Capitalize()); }
		}

		public Sprite headSprite
		{
			get { return SpriteLoader.Instance.getSprite(spriteSheet, "front", "button"); }
		}

		public JSONNode lookJson
		{
			get
			{
				if (_outfitType == ItemType.Normal)
				{
					if (_normalOutfit == null)
					{
						return null;
					}

					return _normalOutfit.toJson();
				}

				if (_incredibleOutfit == null)
				{
					return null;
				}

				return _incredibleOutfit.toJson();
			}
		}

		/// <summary>
		/// Each emotion is scaled by 100 and truncated to an int, e.g. happiness 0.756 becomes 75.
		/// petType is the lowercased base name, and "name" is added only when a premium name is
		/// set.
		/// </summary>
		public JSONNode json
		{
			get
			{
				JSONClass json = new JSONClass();
				json.Add("petId", _petId);
				json.Add("petType", _name[2].ToLower());
				json.Add("cleanliness", new JSONData((int)(_emotions.cleanliness * 100.0f)));
				json.Add("happiness", new JSONData((int)(_emotions.happiness * 100.0f)));
				json.Add("hungriness", new JSONData((int)(_emotions.hungriness * 100.0f)));
				json.Add("sleepiness", new JSONData((int)(_emotions.sleepiness * 100.0f)));

				if (_premiumName != null)
				{
					json.Add("name", _premiumName);
				}

				return json;
			}
		}
	}

	/// <summary>
	/// Shared parsing helpers: a null node gives a zero offset, a missing scaleX or scaleY keeps 1,
	/// and flip mirrors across the vertical axis, so (3, 2) becomes (-3, 2).
	/// </summary>
	public abstract class PetClothingItem
	{
		protected PetClothingItem()
		{
		}

		protected Vector2 offsetToVector(JSONNode data)
		{
			if (data == null)
			{
				return new Vector2(0.0f, 0.0f);
			}

			return new Vector2(data["x"].AsFloat, data["y"].AsFloat);
		}

		protected Vector2 scaleToVector(JSONNode data)
		{
			Vector2 scale = new Vector2(1.0f, 1.0f);
			if (data != null)
			{
				if (data["scaleX"] != null)
				{
					scale.x = data["scaleX"].AsFloat;
				}

				if (data["scaleY"] != null)
				{
					scale.y = data["scaleY"].AsFloat;
				}
			}

			return scale;
		}

		protected Vector2 flip(Vector2 vector)
		{
			return new Vector2(-vector.x, vector.y);
		}
	}

	public class SinglePetClothingItem : PetClothingItem
	{
		public readonly Vector2 offset;
		public readonly Vector2 scale;

		/// <summary>
		/// flipped negates only the offset's x; the scale stays as read.
		/// </summary>
		public SinglePetClothingItem(JSONNode data, bool flipped = false)
		{
			offset = offsetToVector(data);
			scale = scaleToVector(data);

			if (flipped)
			{
				offset = flip(offset);
			}
		}
	}

	public class PetClothingTop : PetClothingItem
	{
		Vector2 _top;
		Vector2 _leftUpperSleeve;
		Vector2 _rightUpperSleeve;
		Vector2 _leftLowerSleeve;
		Vector2 _rightLowerSleeve;

		Vector2 _topScale;
		Vector2 _leftUpperSleeveScale;
		Vector2 _rightUpperSleeveScale;
		Vector2 _leftLowerSleeveScale;
		Vector2 _rightLowerSleeveScale;

		/// <summary>
		/// Offsets and scales are read only for the left sleeves. The right offsets are mirrored
		/// with flip and the right scales copy the left ones, so upperSleeve (4, 1) gives a left
		/// offset of (4, 1) and a right offset of (-4, 1).
		/// </summary>
		public PetClothingTop(JSONNode data)
		{
			_top = offsetToVector(data["top"]);
			_leftUpperSleeve = offsetToVector(data["upperSleeve"]);
			_rightUpperSleeve = flip(_leftUpperSleeve);
			_leftLowerSleeve = offsetToVector(data["lowerSleeve"]);
			_rightLowerSleeve = flip(_leftLowerSleeve);

			_topScale = scaleToVector(data["top"]);
			_leftUpperSleeveScale = scaleToVector(data["upperSleeve"]);
			_rightUpperSleeveScale = _leftUpperSleeveScale;
			_leftLowerSleeveScale = scaleToVector(data["lowerSleeve"]);
			_rightLowerSleeveScale = _leftLowerSleeveScale;
		}

		/// <summary>
		/// Order is top, left upper, right upper, left lower, right lower, matching scales index
		/// for index; a new array is built on each read.
		/// </summary>
		public Vector2[] offsets
		{
			get { return new Vector2[] { _top, _leftUpperSleeve, _rightUpperSleeve, _leftLowerSleeve, _rightLowerSleeve }; }
		}

		public Vector2[] scales
		{
			get { return new Vector2[] { _topScale, _leftUpperSleeveScale, _rightUpperSleeveScale, _leftLowerSleeveScale, _rightLowerSleeveScale }; }
		}
	}

	public class PetClothingBottom : PetClothingItem
	{
		Vector2 _hips;
		Vector2 _leftUpperBottoms;
		Vector2 _rightUpperBottoms;
		Vector2 _leftLowerBottoms;
		Vector2 _rightLowerBottoms;

		Vector2 _hipsScale;
		Vector2 _leftUpperBottomsScale;
		Vector2 _rightUpperBottomsScale;
		Vector2 _leftLowerBottomsScale;
		Vector2 _rightLowerBottomsScale;

		/// <summary>
		/// Same mirroring as PetClothingTop, with hips in place of the top piece.
		/// </summary>
		public PetClothingBottom(JSONNode data)
		{
			_hips = offsetToVector(data["hips"]);
			_leftUpperBottoms = offsetToVector(data["upperBottoms"]);
			_rightUpperBottoms = flip(_leftUpperBottoms);
			_leftLowerBottoms = offsetToVector(data["lowerBottoms"]);
			_rightLowerBottoms = flip(_leftLowerBottoms);

			_hipsScale = scaleToVector(data["hips"]);
			_leftUpperBottomsScale = scaleToVector(data["upperBottoms"]);
			_rightUpperBottomsScale = _leftUpperBottomsScale;
			_leftLowerBottomsScale = scaleToVector(data["lowerBottoms"]);
			_rightLowerBottomsScale = _leftLowerBottomsScale;
		}

		public Vector2[] offsets
		{
			get { return new Vector2[] { _hips, _leftUpperBottoms, _rightUpperBottoms, _leftLowerBottoms, _rightLowerBottoms }; }
		}

		public Vector2[] scales
		{
			get { return new Vector2[] { _hipsScale, _leftUpperBottomsScale, _rightUpperBottomsScale, _leftLowerBottomsScale, _rightLowerBottomsScale }; }
		}
	}

	public class PetClothing
	{
		public readonly PetClothingItem hat;
		public readonly PetClothingItem top;
		public readonly PetClothingItem bottom;
		public readonly PetClothingItem leftShoe;
		public readonly PetClothingItem rightShoe;

		/// <summary>
		/// Top and bottom read their own sub-keys from the view's whole node. A single "shoe" entry
		/// feeds both shoes, with the right one mirrored.
		/// </summary>
		public PetClothing(JSONNode data)
		{
			hat = new SinglePetClothingItem(data["hat"]);
			top = new PetClothingTop(data);
			bottom = new PetClothingBottom(data);
			leftShoe = new SinglePetClothingItem(data["shoe"]);
			rightShoe = new SinglePetClothingItem(data["shoe"], true);
		}
	}

	public class PetClothingView
	{
		PetClothing _front;
		PetClothing _quarter;
		PetClothing _side;
		PetClothing _three;
		PetClothing _back;

		public PetClothingView(JSONNode data)
		{
			_front = new PetClothing(data["front"]);
			_quarter = new PetClothing(data["quarter"]);
			_side = new PetClothing(data["side"]);
			_three = new PetClothing(data["three"]);
			_back = new PetClothing(data["back"]);
		}

		/// <summary>
		/// Any string other than the four names returns the back view; a null view throws, because
		/// Equals is called on it.
		/// </summary>
		public PetClothing clothingForView(string view)
		{
			if (view.Equals("front")) return _front;
			if (view.Equals("quarter")) return _quarter;
			if (view.Equals("side")) return _side;
			if (view.Equals("three")) return _three;

			return _back;
		}
	}

	public class Pets : Singleton<Pets>
	{
		const string PETS_RESOURCE = "pets";

		List<Pet> _pets;
		Dictionary<string, PetClothingView> _clothings;
		Dictionary<string, string> _laughs;
		Dictionary<string, Outfit> _outfits;

		protected Pets()
		{
			_pets = new List<Pet>();
			_clothings = new Dictionary<string, PetClothingView>();
			_laughs = new Dictionary<string, string>();
			_outfits = new Dictionary<string, Outfit>();

			// A missing "pets" text asset throws MissingReferenceException, so the singleton
			// cannot be built without it.
			TextAsset petsData = Resources.Load<TextAsset>(PETS_RESOURCE);
			if (petsData == null) throw new MissingReferenceException("Pet data not found. (pets.json)");
			JSONNode json = JSONNode.Parse(petsData.text);

			foreach (JSONNode petData in json.AsArray)
			{
				Pet pet = new Pet(petData);
				_pets.Add(pet);

				PetClothingView clothing = new PetClothingView(petData["clothing"]);
				// Dictionary.Add throws on a repeated key, so each pet in the resource needs a
				// distinct base name.
				_clothings.Add(pet.baseName, clothing);

				_laughs.Add(pet.baseName, (string)petData["laugh"]);

				// Null is stored for pets without an "outfit" entry, so defaultOutfitForPet can
				// return null.
				Outfit outfit = null;
				if (petData["outfit"] != null)
				{
					outfit = new Outfit(petData["outfit"], ItemType.Normal);
				}

				_outfits.Add(pet.baseName, outfit);
			}
		}

		public Pet get(int index)
		{
			if (index >= 0 && index < _pets.Count) { return _pets[index]; }

			Debug.LogError("Pet with index " + index + " not found");

			return null;
		}

		public int count
		{
			get { return _pets.Count; }
		}

		/// <summary>
		/// Indexes the dictionary directly: an unknown or differently cased base name throws
		/// KeyNotFoundException, unlike the case-insensitive petWithName.
		/// </summary>
		public PetClothing clothingForPet(string petLastName, string view)
		{
			return _clothings[petLastName].clothingForView(view);
		}

		public string laughForPet(string petLastName)
		{
			return _laughs[petLastName];
		}

		public Outfit defaultOutfitForPet(string petLastName)
		{
			return _outfits[petLastName];
		}

		/// <summary>
		/// The match ignores case. A miss returns 0, which is also the first pet's index, so a
		/// caller cannot tell a miss from a match on that pet.
		/// </summary>
		public int petIndexWithName(string petLastName)
		{
			for (int i = 0; i < _pets.Count; i++)
			{
				if (petLastName.ToLower() == _pets[i].name[2].ToLower())
				{
					return i;
				}
			}

			return 0;
		}

		/// <summary>
		/// Null or empty input returns null; otherwise it returns the first pet whose base name
		/// matches, ignoring case.
		/// </summary>
		public Pet petWithName(string petLastName)
		{
			if (string.IsNullOrEmpty(petLastName))
			{
				return null;
			}

			foreach (Pet pet in _pets)
			{
				if (petLastName.ToLower() == pet.name[2].ToLower())
				{
					return pet;
				}
			}

			return null;
		}

		/// <summary>
		/// Uses the last part as the base name, e.g. ["Sir", "Fluffy", "Cat"] looks up "Cat"; an
		/// empty list is logged and returns null.
		/// </summary>
		public Pet petWithName(List<string> petName)
		{
			if (petName.Count == 0)
			{
				Debug.LogError("Invalid pet name: " + string.Join(" ", petName.ToArray()));
				return null;
			}

			return petWithName(petName[petName.Count - 1]);
		}
	}
}
