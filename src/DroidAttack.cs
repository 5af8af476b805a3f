/*
 * Runs a wheeled droid's attack: after a timed opening it holds a distance band from the player on
 * its own ground plane, spins its wheels by the distance moved and sets weaponScript.doFire each
 * frame from its aim. State hand-off goes through AI.OnAttack.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Línea recta de Caminata del enemigo tipo "Droid". Asume que el Droid ya mira 
/// hacia donde debe de moverse. Si hay algún obstáculo el Droid se detendrá.
/// </summary>
public class DroidAttack : AttackController {
	public Transform[] wheels;
	public Transform aimHelper;
	
	public float speed 			= 0.1f;
	public float traceSpeed		= 10f;
	public float alignSpeed		= 1.0f;
	
	public float minTargetDistance = 2;
	public float maxTargetDistance = 5;
	
	public float colliderActivationRatio = 0.5f;
	
	private float wheelRadius = 1;
	
	/// <summary>
	/// Hides the base Awake, so base.Awake is called to set me, player and AI. The wheel radius
	/// comes from the first wheel's mesh bounds, so wheels needs an entry with a MeshFilter.
	/// </summary>
	new void Awake() {
		base.Awake();
		
		Bounds wheelBounds = wheels[0].gameObject.GetComponent<MeshFilter>().sharedMesh.bounds;
		wheelRadius = (wheelBounds.max.z - wheelBounds.min.z) / 2;
	}
	
	/// <summary>
	/// With ratio 0.5, the hit collider turns on 0.3 s into the 0.6 s power ramp, and the weapon
	/// and Attack state follow 0.3 s later.
	/// </summary>
	protected override IEnumerator EnableCoroutine () {
		AI.PowerTo(BasicAI.RimScale_Attack, 0.6f);
		yield return new WaitForSeconds(0.6f * colliderActivationRatio);
		AI.hitCollider.enabled = true;
		yield return new WaitForSeconds(0.6f*(1 - colliderActivationRatio));
		weaponScript.enabled = true;
		AI.OnAttack();
		yield return null;
	}
	
	protected override void Disable () {
		log("Droid: disable {0}", rigidbody.velocity);
		// Stopping EnableCoroutine keeps a half-run opening from enabling the weapon after the
		// droid has gone idle.
		StopCoroutine("EnableCoroutine");
		weaponScript.enabled = false;
		rigidbody.velocity = Vector3.zero;
	}
	
	protected override void UpdateFunction () {
		log("Droid Attack: Update Function");
		if(player != null) {
			Vector3 playerDirection = (player.position - rigidbody.position);
			playerDirection = SubstractVectorValue(playerDirection, transform.up);			

			// The step scales with distance: at 8 units, speed 0.1 and a 0.02 s frame, it is 0.016
			// units.
			Vector3 deltaPosition = playerDirection * speed * Time.deltaTime;
			bool doTrace = false;
			float localVelocity = deltaPosition.magnitude;
						
			// The droid moves only outside the 2–5 band and with sight; nearer than the minimum,
			// the step is negated so it backs away.
			if(playerDirection.magnitude > maxTargetDistance || playerDirection.magnitude < minTargetDistance)
			{
				doTrace = true;
			}
			
			if(playerDirection.magnitude < minTargetDistance)
			{
				deltaPosition *= -1;
				localVelocity *= -1;
			}
			
			if(doTrace && AIHelper.CanSeeTransform(me, player)) {
				rigidbody.MovePosition(rigidbody.position + deltaPosition);
				Debug.DrawLine(transform.position + transform.up, transform.position + playerDirection);
				Debug.DrawRay(transform.position + transform.up, deltaPosition*5);
				Quaternion toRotation = Quaternion.LookRotation(playerDirection.normalized, transform.up);
				// Here traceSpeed caps the turn in degrees per frame.
				transform.rotation = Quaternion.RotateTowards(transform.rotation, toRotation, traceSpeed);
			}
			else {
				// The droid does not move, so its wheels do not turn.
				localVelocity = 0;
			}
		
			foreach(Transform wheel in wheels) {
				float speed = RotationSpeed(localVelocity);
				wheel.Rotate(speed, 0, 0);
			}
			
			CheckAndShoot(playerDirection);
		}
		KeepMeUp();
	}
	
	private void CheckAndShoot(Vector3 playerDirection) {
		aimHelper.forward = Vector3.Lerp(aimHelper.forward, playerDirection.normalized, Time.deltaTime * traceSpeed);
		
		// The droid fires only while the eased aim is within 5 degrees of the player.
		if(Vector3.Angle(aimHelper.forward, playerDirection) < 5) {
			weaponScript.doFire = true;
		}
		else {
			weaponScript.doFire = false;
		}
	}
	
	private void KeepMeUp() {
		Quaternion toRotation = Quaternion.FromToRotation(Vector3.up, -Physics.gravity);
		transform.rotation = Quaternion.Lerp(transform.rotation, toRotation, alignSpeed * Time.deltaTime);
	}
	
	private Vector3 SubstractVectorValue(Vector3 vector1, Vector3 vector2) {
		return vector1 - Vector3.Project(vector1, vector2);
	}
	
	/// <summary>
	/// Gives degrees per frame for a distance: radius 0.5 and 0.1 units give about 11.5 degrees.
	/// Zero distance gives zero, since the division yields infinity.
	/// </summary>
	private float RotationSpeed(float velocity) {
		return 360 / ((2*Mathf.PI * wheelRadius) / velocity);
	}
}
