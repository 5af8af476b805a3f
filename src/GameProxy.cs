/*
 * Forwards its private Save and Load calls to the static Game methods.
 */
using UnityEngine;

public class GameProxy : MonoBehaviour {

	public GameProxy() {}

	private void Save() {
		Game.Save();
	}

	private void Load() {
		Game.Load();
	}

}
