/*
 * Keeps the device player's state in two stores: small values under the user.* PlayerPrefs keys,
 * written as each setter runs, and the owned pets as one XML string written by _savePets. Owned
 * pets are matched to entries of the Pets catalogue by baseName, so at most one is owned per base
 * name. While a new pet is being named, pet returns the catalogue entry picked by tempSelected;
 * setting selected or tempSelected ends that. The login coroutine reads the answer of the
 * preceding API.login call, and save runs on pause and quit.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using SimpleJSON;
using Soomla.Store;
using UnityEngine;
using Model.Petwalk;
using Model.Shops;
using Network;

namespace Model {
	/// <summary>
	/// The player on this device: the account, the owned pets, the KIPP wallet and progress. Account and progress are
	/// kept in PlayerPrefs as they change; the pets are written by save.
	/// </summary>
	public class User : Singleton<User> {
		public const string REGISTER_FIRST_PLAY = "Create an account to keep the pet you have chosen!";
		private const string JOIN_MESSAGE = "Create an account to play with all your pets!";

		/// <summary>
		/// isDirty is true strictly below this value: a cleanliness of 0.25 is clean and 0.24 is
		/// dirty.
		/// </summary>
		private const float DIRTY_BELOW = 0.25f;

		private const string PETS = "user.pets";
		private const string PLAYED = "user.played";
		private const string AVATAR_ID = "user.avatarId";
		private const string AVATAR_NAME = "user.avatarName";
		private const string TOKEN = "user.token";
		private const string PREMIUM = "user.premium";
		private const string SELECTED = "user.selected";
		private const string SEEN_VIDEO = "user.hasSeenVideo";
		private const string SEEN_ONBOARDING = "user.hasSeenOnboarding";
		private const string LAST_SHOW = "user.lastShowId";
		private const string LAST_ENTRANT = "user.lastEntrantId";
		private const string DANCE_DIFFICULTY = "user.danceGameDifficulty";

		private static DataContractSerializer _petsSerializer = new DataContractSerializer(typeof(List<Pet>));

		private List<Pet> _pets;
		private bool _firstPlay;
		private int _tempSelected;
		private bool _naming;
		private string _tempUsername;
		private string _joinMessage = JOIN_MESSAGE;

		protected User() {}

		private void Awake() {
			// Read before PLAYED is set, so firstPlay is true only on the launch that finds no
			// PLAYED key.
			_firstPlay = !PlayerPrefs.HasKey(PLAYED);
			PlayerPrefs.SetInt(PLAYED, 1);

			_pets = _loadPets();
			foreach (Pet pet in _pets) {
				pet.reset();
			}
		}

		private void OnApplicationPause() {
			save();
		}

		private void OnApplicationQuit() {
			save();
		}

		/// <summary>
		/// The pet being named while a new one is chosen, else the selected pet (the owned one when it is owned).
		/// </summary>
		public Pet pet {
			// While naming, the catalogue entry that petNameSelected renamed is returned, even if
			// an owned copy of the same pet exists.
			get {
				if (_naming) {
					return Pets.Instance.get(_tempSelected);
				}
				// No SELECTED key gives catalogue index 0, and an owned pet with the same baseName
				// is returned in place of the catalogue entry.
				return _ownedOrType(Pets.Instance.get(PlayerPrefs.GetInt(SELECTED, 0)));
			}
		}

		public int selected {
			set {
				_naming = false;
				PlayerPrefs.SetInt(SELECTED, value);
			}
		}

		public int tempSelected {
			get { return _tempSelected; }
			set {
				_naming = false;
				_tempSelected = value;
			}
		}

		public bool hasPets() {
			return _pets.Count > 0;
		}

		public bool hasInitialPets() {
			return hasPets();
		}

		/// <summary>
		/// Matches by baseName rather than by reference, so a catalogue entry counts as owned when
		/// any owned pet shares its base name.
		/// </summary>
		public bool hasPet(Pet pet) {
			return _pets.Exists(owned => owned.baseName == pet.baseName);
		}

		/// <summary>
		/// Adds the catalogue entry at most once per base name, then selects its index, which also
		/// ends naming.
		/// </summary>
		public void addTempSelectedPet() {
			Pet chosen = Pets.Instance.get(_tempSelected);
			if (!hasPet(chosen)) {
				_pets.Add(chosen);
			}
			selected = _tempSelected;
		}

		public void setIdOfTempSelectedPet(string petId) {
			_ownedOrType(Pets.Instance.get(_tempSelected)).petId = petId;
		}

		public void petNameSelected(List<string> name) {
			Pets.Instance.get(_tempSelected).name = name;
			// From here on, pet returns this renamed entry until selected or tempSelected is set.
			_naming = true;
		}

		public void nameSelected(List<string> name) {
			// Stored as JSON array text: Happy, Cosmic, Dragon gives ["Happy","Cosmic","Dragon"]
			// and an empty list gives []; avatarName parses it back, and no stored name gives an
			// empty list.
			JSONArray json = new JSONArray();
			foreach (string part in name) {
				json.Add(part);
			}
			_setString(AVATAR_NAME, json.ToString());
		}

		public List<string> avatarName {
			get {
				List<string> name = new List<string>();
				string json = _getString(AVATAR_NAME);
				if (json != null) {
					foreach (JSONNode part in JSON.Parse(json).AsArray) {
						name.Add((string)part);
					}
				}
				return name;
			}
		}

		public string avatarId {
			get { return _getString(AVATAR_ID); }
		}

		public string token {
			get { return _getString(TOKEN); }
			set { _setString(TOKEN, value); }
		}

		public bool isLoggedIn {
			// An absent or empty token counts as logged out; setting token to null deletes the
			// key.
			get { return !string.IsNullOrEmpty(token); }
		}

		public bool isPremium {
			get { return PlayerPrefs.GetInt(PREMIUM, 0) == 1; }
		}

		public string tempUsername {
			get { return _tempUsername; }
			set { _tempUsername = value; }
		}

		public string joinMessage {
			get { return _joinMessage; }
			set { _joinMessage = value; }
		}

		public bool firstPlay {
			get { return _firstPlay; }
		}

		public bool hasSeenVideo {
			get { return PlayerPrefs.GetInt(SEEN_VIDEO, 0) == 1; }
			set { PlayerPrefs.SetInt(SEEN_VIDEO, value ? 1 : 0); }
		}

		public bool hasSeenOnboarding {
			get { return PlayerPrefs.GetInt(SEEN_ONBOARDING, 0) == 1; }
			set { PlayerPrefs.SetInt(SEEN_ONBOARDING, value ? 1 : 0); }
		}

		public int kipps {
			get { return StoreInventory.GetItemBalance(IAP.StoreAssets.KIPP_CURRENCY_ITEM_ID); }
		}

		public int danceGameDifficulty {
			get { return PlayerPrefs.GetInt(DANCE_DIFFICULTY, 0); }
			set { PlayerPrefs.SetInt(DANCE_DIFFICULTY, value); }
		}

		public Expression petExpression {
			get { return pet.emotions.expression; }
		}

		public bool isDirty {
			get { return pet.emotions.cleanliness < DIRTY_BELOW; }
		}

		public void eat(FoodItem food) {
			pet.emotions.eat(food.nutrition);
		}

		public void storePose() {
			pet.storePose();
		}

		public string lastShowId {
			get { return _getString(LAST_SHOW); }
			set { _setString(LAST_SHOW, value); }
		}

		public string lastEntrantId {
			get { return _getString(LAST_ENTRANT); }
			set { _setString(LAST_ENTRANT, value); }
		}

		public void enterShow(Show show, string entrantId) {
			lastShowId = show.showId;
			lastEntrantId = entrantId;
		}

		public bool inShow(Show show) {
			// A null show, or no stored last show, gives false.
			return show != null && lastShowId != null && lastShowId == show.showId;
		}

		/// <summary>
		/// The show the player last entered is neither the running one nor the next, so it has ended.
		/// </summary>
		public bool hasOutstandingPrize(string showId, string nextShowId) {
			// Example: last show s1, running s2 and next s3 gives true; a last show of s2 or s3
			// gives false, and so does no last show.
			return !string.IsNullOrEmpty(lastShowId) && lastShowId != showId && lastShowId != nextShowId;
		}

		/// <summary>
		/// Signs the account in on this device and loads its pets from the server; every owned pet then takes the time away.
		/// Reads the premium flag and the avatar name from the login answer, so it runs straight after API.login.
		/// </summary>
		public IEnumerator login(string username, string avatarId, string token) {
			_setString(AVATAR_ID, avatarId);
			this.token = token;
			// Premium and the avatar name are read before the pets call, which replaces
			// API.Instance.response; the name is stored as the node's JSON text, the same form
			// nameSelected writes.
			PlayerPrefs.SetInt(PREMIUM, API.Instance.response["premium"].AsBool ? 1 : 0);
			if (API.Instance.response["avatarName"] != null) {
				_setString(AVATAR_NAME, API.Instance.response["avatarName"].ToString());
			}

			yield return StartCoroutine(API.Instance.pets(avatarId, token));

			// On failure nothing is merged, but the reset, the selection check and the local save
			// below still run.
			if (API.Instance.success) {
				foreach (JSONNode data in API.Instance.response.AsArray) {
					Pet type = Pets.Instance.petWithName((string)data["petType"]);
					if (type == null) {
						Debug.LogError("Unknown pet type from the server: " + (string)data["petType"]);
						continue;
					}
					// A type that is already owned updates that copy; a new one adds the catalogue
					// entry itself, and the server's petName then replaces its name.
					Pet owned = _ownedOrType(type);
					if (!hasPet(owned)) {
						_pets.Add(owned);
					}
					owned.update(data);
					List<string> name = new List<string>();
					foreach (JSONNode part in data["petName"].AsArray) {
						name.Add((string)part);
					}
					owned.name = name;
				}
			}

			foreach (Pet owned in _pets) {
				owned.reset();
			}

			// When the selected pet is not owned, the first owned pet is selected by its catalogue
			// index.
			if (hasPets() && !hasPet(pet)) {
				selected = Pets.Instance.petIndexWithName(_pets[0].baseName);
			}
			// The pets are only written to PlayerPrefs here; nothing is sent back to the server.
			_savePets();
		}

		/// <summary>
		/// Writes the pets to PlayerPrefs and, for a signed-in account, sends each one to the server.
		/// </summary>
		public void save() {
			// The local copy is written first, then one savePet coroutine starts per pet; none is
			// waited for and their results are not read.
			_savePets();

			if (isLoggedIn) {
				foreach (Pet owned in _pets) {
					StartCoroutine(API.Instance.savePet(avatarId, token, owned.json));
				}
			}
		}

		private Pet _ownedOrType(Pet type) {
			Pet owned = _pets.Find(candidate => candidate.baseName == type.baseName);
			return owned ?? type;
		}

		private void _savePets() {
			StringWriter text = new StringWriter();
			// Disposing the writer flushes it, so text is read only after the using block ends and
			// then holds the whole XML.
			using (XmlWriter writer = XmlWriter.Create(text)) {
				_petsSerializer.WriteObject(writer, _pets);
			}
			PlayerPrefs.SetString(PETS, text.ToString());
			// PlayerPrefs.Save writes every pref to storage now, including the keys the other
			// setters changed.
			PlayerPrefs.Save();
		}

		private List<Pet> _loadPets() {
			if (!PlayerPrefs.HasKey(PETS)) {
				return new List<Pet>();
			}
			using (XmlReader reader = XmlReader.Create(new StringReader(PlayerPrefs.GetString(PETS)))) {
				return (List<Pet>)_petsSerializer.ReadObject(reader);
			}
		}

		private string _getString(string key) {
			// Returns null for an absent key, so a missing value differs from a stored empty
			// string; _setString with null deletes the key and restores that null.
			return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
		}

		private void _setString(string key, string value) {
			if (value == null) {
				PlayerPrefs.DeleteKey(key);
			} else {
				PlayerPrefs.SetString(key, value);
			}
		}
	}
}
