using UnityEngine;

/// <summary>
/// Hands the player's keys and mouse buttons on to the walker, the player logic and the weapon.
/// </summary>
public class PlayerInputController : MonoBehaviour
{
	public GameObject weaponObject;
	public bool locked;

	PhysicalWalker walker;
	PlayerLogic logic;

	void Start()
	{
		walker = GetComponent<PhysicalWalker>();
		logic = GetComponent<PlayerLogic>();
	}

	void Update()
	{
		if (locked)
		{
			// Cleared here rather than in PlayerLock, since locked is also set directly.
			walker.inputVelocity = Vector3.zero;
			walker.inputJump = false;
			walker.inputRun = false;
			walker.inputCrouch = false;
			logic.use = false;
			return;
		}

		walker.inputVelocity = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		walker.inputJump = Input.GetKey(KeyCode.Space);
		walker.inputRun = Input.GetKey(KeyCode.LeftShift);
		walker.inputCrouch = Input.GetKey(KeyCode.LeftControl);
		// True only in the frame E goes down, so one press uses once.
		logic.use = Input.GetKeyDown(KeyCode.E);

		// A player without a weapon has no weaponObject.
		if (weaponObject != null)
		{
			// The fire methods are protected on Weapon, so only a message reaches them.
			if (Input.GetMouseButtonDown(0)) weaponObject.SendMessage("FirePrimaryStart");
			if (Input.GetMouseButtonUp(0)) weaponObject.SendMessage("FirePrimaryEnd");
			if (Input.GetMouseButtonDown(1)) weaponObject.SendMessage("FireSecondaryStart");
			if (Input.GetMouseButtonUp(1)) weaponObject.SendMessage("FireSecondaryEnd");
		}
	}

	public void PlayerLock(bool doLock)
	{
		locked = doLock;
	}

	/// <summary>
	/// With lockLook the camera's mouse look is stopped (or freed) too, so nothing moves the view.
	/// </summary>
	public void PlayerLock(bool doLock, bool lockLook)
	{
		PlayerLock(doLock);
		if (lockLook)
			walker.cameraObject.GetComponent<MouseLookLerp>().enabled = !doLock;
	}
}
