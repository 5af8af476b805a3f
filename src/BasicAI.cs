using UnityEngine;

/// <summary>
/// Almacena variables e implementa funcionalidades básicas de los componentes que heredan
/// esta clase (Droids y FloorDroids). Todos tienen estados diferenciados que afectan su 
/// comportamiento. Estos estados se almacenan en el enumerado "AIState" y se modifican 
/// sólo en funciones bien definidas (Attack, Idle, Die y Revive).
/// </summary>
public class BasicAI : UnityBehaviour {
	public AttackController 	attackScript;
	public IdleController		idleScript;
	public DyingController		dieScript;
	public VoiceController voiceScript;
	public HealthController 	healthScript;
	
	public Collider 			playerTrigger;
	public Collider				hitCollider;
	
	public Transform			headTransform;

	public const float RimScale_Idle 	= 1.0f;
	public const float RimScale_Attack = 9.0f;
	public const float RimScale_Dead 	= 0;
	
	/// <summary>
	/// The values are passed to VoiceController.SetState as ints, Attack as 0 and Idle as 1, which
	/// are the modes PlayVoice handles.
	/// </summary>
	public enum AIState {
		None = -1,
		Attack = 0,
		Idle,
		Dying,
		Reviving,
		Dead,
		Opening,
		Closing
	}
	
	[SerializeField]
	private AIState _state = AIState.None;
	
 	private Transform me;
	private Transform player;
	
	/// <summary>
	/// Only the idle script is left enabled, so OnEnable's call to Idle has a controller to switch
	/// from.
	/// </summary>
	void Awake() {
		me = transform;
		player = GameObject.FindWithTag("Player").transform;

		attackScript.enabled = false;
		dieScript.enabled = false;
	}
	
	void OnEnable() {
		Idle();
	}
	
	public bool CanSeePlayer() {
		return AIHelper.CanSeeTransform(me, player);
	}
	
	// Property auxiliares
	public AIState state {
		get { return _state; }
		set { _state = value; }
	}
	
	/// <summary>
	/// Ignored while dead, dying or reviving. The state stays Opening until the attack script calls
	/// OnAttack.
	/// </summary>
	void Attack() {
		if(_state == AIState.Dead || _state == AIState.Dying || _state == AIState.Reviving) {
			return;
		}
		
		_state = AIState.Opening;
		// The scripts are swapped only when attack is not already on, so repeated calls do not
		// restart the opening sequence or replay the voice.
		if(!attackScript.enabled) {
			attackScript.enabled = true;
			idleScript.enabled = false;
			
			if(voiceScript != null)
			{
				voiceScript.PlayVoice(0);
				voiceScript.SetState(AIState.Attack.GetHashCode());
			}
		}
	}
	
	// This function is called from the attackScript when it starts attack phase
	public void OnAttack() {
		_state = AIState.Attack;
	}
			
	/// <summary>
	/// Hit collider off and player trigger on, so the closed droid can only be woken by the player.
	/// The state stays Closing until OnIdle.
	/// </summary>
	void Idle() {
		if(_state == AIState.Dead || _state == AIState.Dying || _state == AIState.Reviving) {
			return;
		}
		
		_state = AIState.Closing;
		hitCollider.enabled = false;
		playerTrigger.enabled = true;
		
		if(!idleScript.enabled)
		{
			idleScript.enabled = true;
			attackScript.enabled = false;
			
			if(voiceScript != null) {
				voiceScript.PlayVoice(1);
				voiceScript.SetState(AIState.Idle.GetHashCode());
			}
		}
	}
	
	public void OnIdle() {
		_state = AIState.Idle;
	}
	
	void Die() {
		// Allowed from Attack and Idle and from the Opening and Closing between them.
		if(_state != AIState.Attack && _state != AIState.Idle && _state != AIState.Opening && _state != AIState.Closing) {
			return;
		}
		
		_state = AIState.Dead;
		
		idleScript.enabled = false;
		attackScript.enabled = false;
		
		playerTrigger.enabled = false;
		hitCollider.enabled = false;
		
		// Enabling dieScript starts its die, wait and revive sequence, which ends with OnRevive.
		dieScript.enabled = true;
	}
	
	public void OnRevive() {
		// None lets the next Attack or Idle call pass its guard. Health is refilled here, so the
		// next life starts full.
		_state = AIState.None;
		playerTrigger.enabled = true;
		if(healthScript != null) {
			healthScript.RestoreHealth();
		}
	}
	
	void OnHit(int damage) {
		if(_state != AIState.Dying && _state != AIState.Reviving && _state != AIState.Dead) {
			log("OnHit");
			animation.Play("hit", PlayMode.StopAll);
			healthScript.OnDamage(damage);
		}
	}
	
	void OnDeath() {
		if(_state != AIState.Dying && _state != AIState.Reviving && _state != AIState.Dead) {
			Die();
		}
	}
	
	// iTween por defecto time es 1 y delay 0
	public void PowerTo(float value, float time)
	{
		// Tweens from the current rim value, so a new call in the middle of a tween continues
		// without a jump.
		float previousPower = headTransform.gameObject.renderer.material.GetFloat("_RimScale");
		iTween.ValueTo(headTransform.gameObject,
			iTween.Hash("from", previousPower, "to", value, "time", time, "easetype", 
			iTween.EaseType.linear, "onupdate","SetPower", "onupdatetarget", this.gameObject));
	}
	
	public void PowerTo(float value) {
		log("Power to: {0}", value);
		// The duration is the length of the default animation clip.
		PowerTo(value, animation.clip.length);
	}
	
	private void SetPower(float value)
	{
		headTransform.gameObject.renderer.material.SetFloat("_RimScale", value);
	}
}
