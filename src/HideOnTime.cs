/*
 * Deactivates its game object once HideOn seconds have passed since it was enabled. ResetTimer
 * restarts the countdown, and re-enabling the object starts a fresh one.
 */
using UnityEngine;

public class HideOnTime : MonoBehaviour 
{
    public float HideOn = 1f;
    private bool isOn = false;
    private float timeLeft = 0f;

    void OnEnable()
    {
        isOn = true;
        timeLeft = HideOn;
    }

    public void ResetTimer()
    {
        timeLeft = HideOn;
    }

    void Update()
    {
        if (isOn)
        {
            if (timeLeft > 0f)
            {
                timeLeft -= Time.deltaTime;
            }

            if (timeLeft <= 0f)
            {
                gameObject.active = false;
            }
        }
    }
}
