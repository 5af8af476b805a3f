using UnityEngine;
using System.Collections;

/// <summary>
/// Todos los estados de AI deben heredar de esta clase que coordina su ciclos de ejecución
/// llamando a la función Enable y Disable cuando corresponda. Se asume que todos mantienen una 
/// referencia al objeto AI que los controla.
/// </summary>
public class AIBehaviour : UnityBehaviour {
	public BasicAI AI;
	
	protected Transform me;
	protected Transform player;
	
	/// <summary>
	/// Runs before OnEnable, so me, player and AI are set before any EnableCoroutine starts. A
	/// scene without an object tagged Player fails here.
	/// </summary>
	protected void Awake() {
		me = transform;
		player = GameObject.FindWithTag("Player").transform;
		
		if(AI == null) {
			AI = GetComponent<BasicAI>();
		}
		
	}
	
	/// <summary>
	/// The coroutine is started by name, so subclasses can stop it with
	/// StopCoroutine("EnableCoroutine").
	/// </summary>
	void OnEnable() {
		StartCoroutine("EnableCoroutine");
	}

	/// <summary>
	/// Disabling the component also stops its coroutines, so an enable sequence left halfway never
	/// finishes.
	/// </summary>
	void OnDisable() {
		Disable();
	}

	void Update() {
		UpdateFunction();
	}

	protected virtual void UpdateFunction() {}
	protected virtual IEnumerator EnableCoroutine() { yield return null; }
	protected virtual void Disable() 	{ }

    IEnumerator TestCoroutine() {
        while (true) {
            log("test coroutine");
            yield return null;
        }
    }
}
