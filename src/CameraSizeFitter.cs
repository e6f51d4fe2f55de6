/*
 * On a screen exactly 1125 by 2436 pixels, Awake sets the attached camera's orthographic size to
 * iPhoneXSize.
 */
using UnityEngine;

public class CameraSizeFitter : MonoBehaviour
{
    public float iPhoneXSize;

    private void Awake() 
    {
        if (IsIPhoneX())
        {
            GetComponent<Camera>().orthographicSize = iPhoneXSize;
        }
    }

    public static bool IsIPhoneX()
    {
        return Screen.width == 1125 && Screen.height == 2436;
    }
}
