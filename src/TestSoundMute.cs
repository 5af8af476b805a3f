using UnityEngine;

public class TestSoundMute : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// GetKeyUp fires once per release, so holding M toggles mute a single time.
		if(Input.GetKeyUp(KeyCode.M)) Sound.mute = !Sound.mute;
	}
}
