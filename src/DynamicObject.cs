   /*
    * Component with an empty Start and Update; attaching it adds no behaviour.
    */
   using UnityEngine;

public class DynamicObject : MonoBehaviour {
    void Start() {

    }

    void Update() {

    }
}
