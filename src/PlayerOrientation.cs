/*
 * Places and orients the player. SetBy snaps the player onto a target transform, clearing
 * velocity, resetting camera angles and pointing gravity opposite the target's up. Save and Orient
 * round-trip the player rotation, camera angles and gravity direction through PlayerPrefs by way
 * of the Utility helpers. Orient does not restore position.
 */
using UnityEngine;

public class PlayerOrientation {

	public PlayerOrientation () {}

	public static void SetBy (Transform target) {
		Game.player.rigidbody.velocity = Vector3.zero;
		Camera.main.GetComponent<MouseLookLerp>().SetAngles(0f, 0f);
		GravitySurface.SetGravity(-target.up);
		Game.player.transform.position = target.position;
		Game.player.transform.rotation = target.rotation;
		// The walker's target rotation is set as well, so it agrees with the transform rotation
		// just assigned.
		Game.player.GetComponent<PhysicalWalker>().rotationControl.targetRotation = Quaternion.LookRotation(target.forward, target.up);
	}

	public static void Orient () {
		Game.player.transform.rotation = Utility.LoadQuaternion("PlayerRotation");
		Vector3 angles = Utility.LoadVector("CameraAngles");
		Camera.main.GetComponent<MouseLookLerp>().SetAngles(angles.x, angles.y);
		GravitySurface.SetGravity(Utility.LoadVector("Gravity"));
	}

	public static void Save() {
		Utility.SaveQuaternion("PlayerRotation", Game.player.transform.rotation);
		
		Vector2 angles = Camera.main.GetComponent<MouseLookLerp>().GetAngles();
		Utility.SaveVector("CameraAngles", new Vector3(angles.x, angles.y, 0f));

		// Only the direction is stored, because the gravity vector is normalized before saving.
		Utility.SaveVector("Gravity", Physics.gravity.normalized);
	}
}
