/*
 * Locks the cursor while enabled and releases it when disabled.
 */
using UnityEngine;

public class CursorLock : MonoBehaviour
{

    void OnEnable()
    {
        Screen.lockCursor = true;
    }

    void OnDisable()
    {
        Screen.lockCursor = false;
    }

}
