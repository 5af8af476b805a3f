/*
 * Static helpers used throughout the game: showing and hiding objects, sending camera target
 * messages, saving and loading vectors and quaternions through PlayerPrefs, classifying objects as
 * movable, pickable or interactive, and small vector math.
 */
using UnityEngine;

public static class Utility {

	public static void Show(GameObject obj) {
		obj.active = true;
	}

	public static void Hide(GameObject obj) {
		obj.active = false;
	}
	
	/// <summary>
	/// Declared with this, so it can be called as an extension on any GameObject and affects all of
	/// its children.
	/// </summary>
	public static void SetActive(this GameObject obj) {
		obj.SetActiveRecursively(true);
	}

	public static void SetInactive(this GameObject obj) {
		obj.SetActiveRecursively(false);
	}

	public static void ResetTransform(GameObject obj) {
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
	}

	public static void SetViewTarget(GameObject obj) {
		Camera.main.SendMessage("SetTarget", obj);
	}

	public static void SetViewTargetSpecial(GameObject obj) {
		Camera.main.SendMessage("SetTarget", obj);
	}


	public static void RemoveViewTarget(GameObject obj) {
		Camera.main.SendMessage("RemoveTarget", obj);
	}

	/// <summary>
	/// Each component goes under its own key, the name followed by _x, _y or _z, which LoadVector
	/// reads back.
	/// </summary>
	public static void SaveVector(string name, Vector3 vector) {
		PlayerPrefs.SetFloat(name+"_x", vector.x);
		PlayerPrefs.SetFloat(name+"_y", vector.y);
		PlayerPrefs.SetFloat(name+"_z", vector.z);
	}

	/// <summary>
	/// Missing keys read as 0, so a vector that was never saved loads as zero.
	/// </summary>
	public static Vector3 LoadVector(string name) {
		Vector3 vector = Vector3.zero;

		vector.x = PlayerPrefs.GetFloat(name+"_x", 0f);
		vector.y = PlayerPrefs.GetFloat(name+"_y", 0f);
		vector.z = PlayerPrefs.GetFloat(name+"_z", 0f);

		return vector;

	}

	public static void SaveQuaternion(string name, Quaternion quaternion) {
		PlayerPrefs.SetFloat(name+"_x", quaternion.x);
		PlayerPrefs.SetFloat(name+"_y", quaternion.y);
		PlayerPrefs.SetFloat(name+"_z", quaternion.z);
		PlayerPrefs.SetFloat(name+"_w", quaternion.w);
	}

	public static Quaternion LoadQuaternion(string name) {
		Quaternion quaternion = Quaternion.identity;

		quaternion.x = PlayerPrefs.GetFloat(name+"_x", 0f);
		quaternion.y = PlayerPrefs.GetFloat(name+"_y", 0f);
		quaternion.z = PlayerPrefs.GetFloat(name+"_z", 0f);
		// w defaults to 1, so a quaternion that was never saved loads as identity rather than all
		// zeros.
		quaternion.w = PlayerPrefs.GetFloat(name+"_w", 1f);

		return quaternion;
	}

	public static bool IsMovable(GameObject obj) {

		if (obj.GetComponent<MovingPlatform>() != null) return true;
		if (obj.rigidbody != null) return true;

		return false;
	}

	public static bool IsUsable(GameObject obj) {
		return IsPickable(obj) || IsInteractive(obj);
	}

	public static bool IsPickable(GameObject obj) {

		// Pickable means having a rigidbody with mass below 50, so a rigidbody of mass 50 or more
		// counts only as movable.
		return obj.rigidbody != null && obj.rigidbody.mass < 50f;
	}

	public static bool IsGravitySurface(Transform obj) {
		return obj.GetComponent<GravitySurface>() != null;
	}

	public static bool IsInteractive(GameObject obj) {
		return obj.GetComponent<InteractiveObject>() != null;
	}

	public static InteractiveObject GetInteractive(GameObject obj) {
		return obj.GetComponent<InteractiveObject>();
	}

	public static Camera GetMainCamera() {
		return Camera.main;
	}

	public static Camera GetPlayerCamera() {
		return Game.player.transform.Find("Spine/Main Camera").camera;
	}

	public static Vector3 ProjectOntoPlane(Vector3 v, Vector3 normal) {
	    // Removes the component along normal; for v (1, 2, 0) and normal (0, 1, 0) it gives (1, 0,
	    // 0).
	    return v - Vector3.Project(v, normal);
	}

	/// <summary>
	/// Keeps only the axis with the strictly largest magnitude, set to ±1: (0.2, -0.9, 0.1) gives
	/// (0, -1, 0). A tie for largest, such as (1, 1, 0), gives the zero vector.
	/// </summary>
	public static Vector3 AlignToAxis(Vector3 direction) {
		Vector3 result = new Vector3();

		if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y) && Mathf.Abs(direction.x) > Mathf.Abs(direction.z)) {
			result.x = 1f*Mathf.Sign(direction.x);
		} else {
			result.x = 0f;
		}

		if (Mathf.Abs(direction.y) > Mathf.Abs(direction.x) && Mathf.Abs(direction.y) > Mathf.Abs(direction.z)) {
			result.y = 1f*Mathf.Sign(direction.y);
		} else {
			result.y = 0f;
		}

		if (Mathf.Abs(direction.z) > Mathf.Abs(direction.y) && Mathf.Abs(direction.z) > Mathf.Abs(direction.x)) {
			result.z = 1f*Mathf.Sign(direction.z);
		} else {
			result.z = 0f;
		}

		return result;
	}

	public static void OpenURL(string url) {
		Application.OpenURL(url);
	}
}
