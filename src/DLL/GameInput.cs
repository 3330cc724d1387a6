/*
 * Provides static wrappers over the legacy Input API. Each touch query is answered from mouse
 * button 0, and the Android back button is read as the Escape key.
 */
using UnityEngine;

public static class GameInput
{
    /// <summary>
    /// Androidのバックボタンを押した
    /// </summary>
    public static bool GetKeyDownAndroidBack()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }

    public static bool GetTouchDown()
    {
        return Input.GetMouseButtonDown(0);
    }

    public static bool GetTouchHold()
    {
        return Input.GetMouseButton(0);
    }

    public static bool GetTouchUp()
    {
        return Input.GetMouseButtonUp(0);
    }

    public static Vector3 GetTouchPosition()
    {
        return Input.mousePosition;
    }

    public static Vector3 GetTouchWorldPosition(Camera cam, float dist)
    {
        Vector3 v = GetTouchPosition();
        // Screen-space z sets the distance in front of the camera at which ScreenToWorldPoint
        // places the point.
        v.z = dist;
        return cam.ScreenToWorldPoint(v);
    }

    public static Vector3 GetAcceleration()
    {
        return Input.acceleration;
    }
}
