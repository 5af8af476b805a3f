   /*
    * Powers the object in connectTo through a chain of hubs that must be switched on in array
    * order. A hit reaches OnHub, which lets a hub change only when it is the first or the one
    * before it is on. Turning a hub off also turns off every hub after it and disconnects. Turning
    * on the last hub connects the circuit and sends "Enable" with true. Awake gives each hub this
    * controller and works out the starting connected state.
    */
   using UnityEngine;

public class CircuitController : MonoBehaviour {
    [HideInInspector]
    public bool connected;
    public Transform connectTo;
    /// <summary>
    /// "wire"
    /// </summary>
    public Circuit energyLine = new Circuit();
    /// <summary>
    /// Order matters: hub i can change only once hub i-1 is on.
    /// </summary>
    public CircuitHubController[] hubs = new CircuitHubController[0];
    public AudioClip soundEnable;
    public AudioClip soundDisable;
    public AudioClip soundConnect;

    /// <summary>
    /// Holds its own hubs array; SetController points those hubs at the given controller, the same
    /// way Awake does for the outer hubs array.
    /// </summary>
    [System.Serializable]
    public class Circuit {
        public CircuitController controller;
        public Transform connectTo;
        public bool connected;
        public CircuitHubController[] hubs = new CircuitHubController[0];

        public void SetController(CircuitController c) {
            controller = c;
            foreach (CircuitHubController hub in hubs) {
                hub.controller = controller;
            }
        }
    }

    void Awake() {
        foreach (CircuitHubController hub in hubs) {
            hub.controller = this;
        }
        // IsConnected returns true for an empty hubs array, so a circuit with no hubs starts
        // enabled.
        connected = IsConnected();
        connectTo.SendMessage("Enable", connected, SendMessageOptions.DontRequireReceiver);
    }

    public bool IsConnected() {
        foreach (CircuitHubController hub in hubs) {
            if (!hub.isOn) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// зовем после включения подключаемого объекта
    /// </summary>
    public void EnableCircuit() {
        // The guard stops the connect sound and message from repeating when the circuit is already
        // connected, but the hub loop still runs.
        if (!connected) {
            connected = true;
            connectTo.SendMessage("Enable", true, SendMessageOptions.DontRequireReceiver);
            Sound.PlaySound(connectTo.gameObject, soundConnect);
        }
        foreach (CircuitHubController hub in hubs) {
            if (!hub.isOn) {
                hub.Enable();
            }
        }
    }

    /// <summary>
    /// зовем после выключения подключаемого объекта
    /// </summary>
    public void DisableCircuit() {
        DisableCircuitFrom(0);
    }

    /// <summary>
    /// Example with three hubs all on: DisableCircuitFrom(1) disconnects, then turns hubs 1 and 2
    /// off and leaves hub 0 on.
    /// </summary>
    void DisableCircuitFrom(int index) {
        if (connected) {
            connected = false;
            connectTo.SendMessage("Enable", false, SendMessageOptions.DontRequireReceiver);
            Sound.PlaySound(connectTo.gameObject, soundDisable);
        }
        for (int i = index; i < hubs.Length; i++) {
            hubs[i].Disable();
        }
    }

    void HandleHub(int id) {
        if (hubs[id].isOn) {
            DisableCircuitFrom(id);
        }
        else {
            // Switching on the last hub connects the whole circuit through EnableCircuit instead
            // of only lighting that hub.
            if (id == hubs.Length - 1) {
                EnableCircuit();
            }
            else {
                Sound.PlaySound(hubs[id].gameObject, soundEnable);
                hubs[id].Enable(true);
            }
        }
    }

    public void OnHub(CircuitHubController hub) {
        int id = GetHubNumber(hub);
        int prevId = id - 1;
        // id == 0 is tested first, so hubs[-1] is never read for the first hub.
        if (id == 0 || hubs[prevId].isOn) {
            HandleHub(id);
        }
    }

    int GetHubNumber(CircuitHubController hub) {
        for (int i = 0; i < hubs.Length; i++) {
            if (hubs[i] == hub) {
                return i;
            }
        }
        // -1 means the hub is not in this controller's array.
        return -1;
    }
}
