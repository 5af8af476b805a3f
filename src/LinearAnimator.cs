/*
 * Steps the main texture's horizontal offset through totalFrames equal slices, advancing one frame
 * every 1/speed seconds.
 */
using UnityEngine;

public class LinearAnimator : MonoBehaviour {

    public int totalFrames;
    [SerializeField]
    private int currentFrame;
    public float speed = 1;
    public int direction = 1;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        currentFrame = (int)(Time.time * speed * direction);
        currentFrame = currentFrame % totalFrames;
        // With 4 frames, frame 0 gives offset 0.25 and frame 3 gives 1.0, which shows the same as
        // 0.
        Vector2 newOffset = new Vector2(1.0f / totalFrames * (currentFrame + 1), 0);
        renderer.material.SetTextureOffset("_MainTex", newOffset);
	}
}
