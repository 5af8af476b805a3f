using UnityEngine;

public class LightningBolt : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Reading renderer.material gives this object its own material instance, so each bolt gets
		// its own random seed in the range 0 to 1000.
		Material _Material = renderer.material;
		_Material.SetFloat("_StartSeed", Random.value*1000);
		renderer.material = _Material;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
