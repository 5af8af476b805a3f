/*
 * Each frame feeds a normalized time to a CParameter whose Update, overridden by subclasses,
 * writes into one material of this object's renderer. Subclasses set parameter in Awake, which
 * runs before OnEnable, so the material lands on their instance.
 */
using UnityEngine;
using System.Collections;

public class ParameterAnimator : MonoBehaviour {

    public enum AnimationType { Once, Loop, PingPong }

    [System.Serializable]
    public class CParameter {
        [HideInInspector]
        public Material material;

        public virtual void Update(float time) {

        }
    }

    protected CParameter parameter = new CParameter();

    public int index = 0;
    public bool useSharedMaterial = true;

    public float animationTime = 1.0f;

    private float startTime;

    void OnEnable() {
        startTime = Time.time;

        if (useSharedMaterial) {
            // Shared materials change every renderer using them; renderer.materials gives this
            // renderer its own copies.
            parameter.material = renderer.sharedMaterials[index];
        } else {
            parameter.material = renderer.materials[index];
        }
        StartCoroutine("UpdateCoroutine");
    }

    void OnDisable() {
        StopCoroutine("UpdateCoroutine");
    }

    IEnumerator UpdateCoroutine() {
        while (enabled) {
            // With animationTime 2, three seconds after enabling gives 1.5; the value keeps
            // growing past 1.
            UpdateParameter((Time.time - startTime) / animationTime);

            yield return null;
        }
    }

    void UpdateParameter(float time) {
        parameter.Update(time);
    }
}
