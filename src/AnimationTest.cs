/*
 * Keyboard and mouse test harness for the WeaponAnimation on the same object. Start fetches it and
 * plays idle, and Update maps keys to its show, hide and fire calls while keeping a local flag for
 * whether the weapon is hidden.
 */
using UnityEngine;

public class AnimationTest : MonoBehaviour {


	public WeaponAnimation target;	
	
	private bool isRunning;
	private bool isCrouching;
	
	public float fireWeight = 0.9f;
	public float fireBlend = 0.1f;
	
	public float runWeight = 0.5f;
	public float runBlend = 0.25f;
	
	bool hidden = false;

	[SerializeField] float currentSpeed = 0.1f;
	float speedModifier = 1.0f;
	float movementModifier = 0.1f;

	// Use this for initialization
	void Start () 
	{
		target = GetComponent<WeaponAnimation>();

		target.Idle();
	}
	
	// Update is called once per frame
	void Update () 
	{

		if(Input.GetKeyDown(KeyCode.LeftShift)) 
		{
			isRunning = true;
			speedModifier = 2.0f;
		}
		if(Input.GetKeyUp(KeyCode.LeftShift)) 
		{
			isRunning = false;
			speedModifier = 1.0f;
		}
		
		if(Input.GetKeyDown(KeyCode.LeftControl)) 
		{
			speedModifier = 0.5f;
		}
		if(Input.GetKeyUp(KeyCode.LeftControl)) 
		{
			speedModifier = 1.0f;
		}
		
		// Up arrow shows the weapon instantly while held and hides it instantly on release; J and
		// K do the same on single presses.
		if(Input.GetKeyDown(KeyCode.UpArrow)) { hidden = false; target.ShowNow(); }
		
		if(Input.GetKeyUp(KeyCode.UpArrow)) { hidden = true; target.HideNow(); }
		
		if(Input.GetKeyDown(KeyCode.J)) { hidden = false; target.ShowNow(); }
		
		if(Input.GetKeyDown(KeyCode.K)) { hidden = true; target.HideNow(); }
		
		// H flips the local flag and plays the animated transition for the new state.
		if(Input.GetKeyDown(KeyCode.H)) 
		{
			hidden = !hidden;
			
			if(hidden) target.Hide();
			
			else target.Show();
		}
		
		// Clicking fires only while the local flag says the weapon is visible; the animation state
		// itself is not checked.
		if(Input.GetMouseButtonDown(0) && !hidden)
		{
			target.Fire();
		}
	}
	
	void UpdateAnimation()
	{
	}

}
