/*
 * When CameraSizeFitter.IsIPhoneX holds, each enable moves the RectTransform's anchoredPosition to
 * xPos.
 */
using UnityEngine;

public class PositionX : MonoBehaviour
{
    public Vector2 xPos;

    private void OnEnable()
    {
        if (CameraSizeFitter.IsIPhoneX())
        {
            GetComponent<RectTransform>().anchoredPosition = xPos;
        }
    }
}
