/*
 * Scrolls the shared material's main texture offset by offsetSpeed per second, moving every
 * renderer that uses it.
 */
using UnityEngine;

public class SmoothAnimator : MonoBehaviour {

    public Vector2 offsetSpeed = Vector2.zero;

    void Update() {
        Vector2 newOffset = renderer.sharedMaterial.GetTextureOffset("_MainTex");
        renderer.sharedMaterial.SetTextureOffset("_MainTex", newOffset + offsetSpeed * Time.deltaTime);

    }

}
