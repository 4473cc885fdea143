/*
 * Loads a Unity scene by name through Application.LoadLevel.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour {

	public void LoadScene(string scene) {
		Application.LoadLevel(scene);
	}
}
