/*
 * Sways a gun's local position with mouse and horizontal movement input, then eases it back toward
 * the rest position captured in Awake. Nothing moves while the game is paused.
 */
using UnityEngine;

public class GunSmoothPosition : MonoBehaviour
{
    private Vector3 defaultPosition = Vector3.zero;
    private Vector3 currentPosition = Vector3.zero;

    public float InputX;
    public float InputY;
    public float moveDelay = 1f;
    public float mouseSensitivity = 1f;
    public float moveSensitivity = 1f;

    void Awake()
    {
        defaultPosition = transform.localPosition;
    }

    void Update()
    {
        if (Game.pause)
        {
            return;
        }

        InputX = Input.GetAxis("Mouse X") * mouseSensitivity;
        InputY = Input.GetAxis("Mouse Y") * mouseSensitivity;

        InputX += Input.GetAxis("Horizontal") * moveSensitivity;

        currentPosition = transform.localPosition;
        Vector3 nextPosition = new Vector3(InputX, InputY, 0.0f);
        Vector3 checkPosition = currentPosition + nextPosition;
        // The input offset is added to the current position, and Lerp pulls the sum toward rest by
        // deltaTime*moveDelay, e.g. 0.016 of the way at 60 fps with delay 1.
        transform.localPosition = Vector3.Lerp(checkPosition, defaultPosition, Time.deltaTime * moveDelay);
    }
}
