   /*
    * Lights or dims one wire segment by setting the _Power shader value to 1 or 0, and keeps isOn
    * in step.
    */
   using UnityEngine;

public class CircuitLineController : UnityBehaviour, IEnable {
    bool isOn;

    #region interface IEnable
    public bool IsEnabled() {
        return isOn;
    }
    public void Enable(bool enable) {
        if (enable) {
            Enable();
        }
        else {
            Disable();
        }
    }
    #endregion

    public void Enable() {
        isOn = true;
        log("segment enabled!");
        // renderer.material gives this renderer its own material copy, so other segments keep
        // their own value.
        renderer.material.SetFloat("_Power", 1f);
    }

    public void Disable() {
        isOn = false;
        log("segment disabled!");
        renderer.material.SetFloat("_Power", 0);
    }
}
