   /*
    * Shows one hub of a circuit. A hit is passed to its controller, which decides whether the hub
    * turns on or off. Enable(bool) swaps the hub material and passes the state on to its line
    * segments.
    */
   using UnityEngine;
using System.Collections;

public class CircuitHubController : MonoBehaviour, IEnable {
    public CircuitController controller;
    public Material materialOff;
    public Material materialOn;
    public Transform[] lineSegments = new Transform[0];
    public bool isOn;
    public CircuitLineController[] segments = new CircuitLineController[0];

    void Awake() {
        // Segments are gathered only when the hub has children; GetComponentsInChildren also
        // searches this object itself.
        if (transform.GetChildCount() > 0) {
            segments = GetComponentsInChildren<CircuitLineController>();
        }
        // Applies the Inspector state at start, to the hub and its segments.
        Enable(isOn);
    }

    #region interface IEnable
    public bool IsEnabled() {
        return isOn;
    }
    public void Enable(bool enable) {
        isOn = enable;
        if (enable) {
            renderer.material = materialOn;
        }
        else {
            renderer.material = materialOff;
        }

        // Segments follow the hub's state, so a lit hub shows lit wiring.
        foreach (CircuitLineController segment in segments) {
            segment.Enable(enable);
        }
    }
    #endregion

    public void Enable() {
        Enable(true);
    }

    public void Disable() {
        Enable(false);
    }

    IEnumerator EnableCoroutine(bool enable) {
        if (enable) {
            renderer.material = materialOn;
        }
        else {
            renderer.material = materialOff;
        }
        // Copies the hub material's current _Power value into each listed line renderer.
        foreach (Transform t in lineSegments) {
            t.renderer.material.SetFloat("_Power", renderer.material.GetFloat("_Power"));
        }
        foreach (CircuitLineController segment in segments) {
            segment.Enable(enable);
        }
        yield return new WaitForSeconds(1);
        isOn = true;
    }

    void OnHit(HitInfo hit) {
        controller.OnHub(this);
    }
}
