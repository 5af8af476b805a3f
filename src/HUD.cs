/*
 * Each frame moves the crosshair GUITexture to where the gun's hit point appears on screen, with
 * the x and y pixel coordinates divided down to the 0–1 range.
 */
using UnityEngine;

public class HUD : MonoBehaviour 
{
    public Font labelFont;
    public GUIStyle labelStyle;

    public Rect labelRect;

    public string labelText = "100";

    public GUITexture crosshair;

    public GravityGun gun;

    void Update()
    {
        Vector3 point = gun.hitInfo.point;
        point = Camera.main.WorldToScreenPoint(point);
        point.x = point.x / Screen.width;
        point.y = point.y / Screen.height;
        point.z = 1;
        crosshair.transform.position = point;
    }
}
