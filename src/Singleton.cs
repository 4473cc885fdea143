using UnityEngine;

/// <summary>
/// One instance per type, found in the scene or made on first use, and kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = (T)FindObjectOfType(typeof(T));
				if (_instance == null) {
					GameObject singleton = new GameObject("(singleton) " + typeof(T).Name);
					_instance = singleton.AddComponent<T>();
				}
				(_instance as Singleton<T>).up();
			}
			return _instance;
		}
	}

	public void up() {
		DontDestroyOnLoad(gameObject);
	}
}
