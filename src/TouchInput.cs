   /*
    * Turns touch starts into a tap count and into "OnMouseDown" messages for whatever the main
    * camera's ray hits. It shows the last position and the count in an attached GUIText. Start
    * deactivates the object, so Update runs only after something activates it again.
    */
   using UnityEngine;

public class TouchInput : MonoBehaviour {
    public static float tapTime = 0.3f;
    Vector2 lastTouchPosition = Vector2.zero;
    int tapCount;
    float tapTimeWindow;

    void Start() {
        gameObject.active = false;
    }

    void Update() {
        if (tapTimeWindow > 0) {
            tapTimeWindow -= Time.deltaTime;
        }
        RaycastHit hit = new RaycastHit();
        for (int i = 0; i < Input.touchCount; i++) {
            Touch touch = Input.GetTouch(i);
            if (touch.phase.Equals(TouchPhase.Began)) {
                lastTouchPosition = touch.position;
                if (tapTimeWindow > 0) {
                    // A touch that begins within tapTime of the previous one adds to the count:
                    // starts at 0, 0.2 and 0.45 s give 1, 2 and 3, and one at 1.0 s resets the
                    // count to 1.
                    tapCount++;
                }
                else {
                    tapCount = 1;
                }
                tapTimeWindow = tapTime;
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                if (Physics.Raycast(ray, out hit)) {
                    // RequireReceiver logs an error when the hit object has no OnMouseDown.
                    hit.transform.gameObject.SendMessage("OnMouseDown", SendMessageOptions.RequireReceiver);
                }
            }
        }
        if (gameObject.GetComponent<GUIText>() != null) {
            gameObject.guiText.text = string.Format("position:{0}; count:{1}", lastTouchPosition.ToString(), tapCount);
        }
    }
}
