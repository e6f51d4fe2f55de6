/*
 * Holds the bonus bar's Image and empties its fill on Reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusProgress : MonoBehaviour
{
    public Image bar;

    public void Reset()
    {
        bar.fillAmount = 0;
    }
}
