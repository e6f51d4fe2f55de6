/*
 * When CameraSizeFitter.IsIPhoneX holds, Awake sets the attached CanvasScaler's matchWidthOrHeight
 * to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScaleX : MonoBehaviour
{
    public float match = 0.6f;

    private void Awake() 
    {
        if (CameraSizeFitter.IsIPhoneX())
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = match;
        }
    }
}
