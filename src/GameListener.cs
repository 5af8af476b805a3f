   /*
    * Logs each "SimpleEvent" message from Messenger<string> while enabled; it subscribes in
    * OnEnable and unsubscribes in OnDisable, so a disabled listener receives nothing.
    */
   using UnityEngine;

public class GameListener : MonoBehaviour {
    void OnEnable() {
        Messenger<string>.AddListener("SimpleEvent", OnEvent);
    }

    void OnDisable() {
        Messenger<string>.RemoveListener("SimpleEvent", OnEvent);
    }

    void OnEvent(string eventName) {
        Debug.Log("Game Listener: " + eventName);
    }
}
