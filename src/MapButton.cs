/*
 * Refreshes one map button from MapManager's saved state each time it is enabled. The stroke child
 * shows only for the selected map. A locked map gets a non-interactable button with the lock
 * shown, and an unlocked map shows a localized best score when that score is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapButton : MonoBehaviour
{
    public int mapIndex;
    private GameObject strokeImage;
    private GameObject lockImage;
    private Text bestScoreText;
    private MapManager mapManager;

    private void Awake()
    {
        // Children are found by position, so the button's hierarchy must keep the stroke image,
        // lock image and score text as its first three children, in that order.
        strokeImage = transform.GetChild(0).gameObject;
        lockImage = transform.GetChild(1).gameObject;
        bestScoreText = transform.GetChild(2).GetComponent<Text>();

        mapManager = GameObject.Find("MapManager").GetComponent<MapManager>();
    }

    private void OnEnable()
    {
        if (mapManager.GetSelectedMapIndex() == mapIndex)
        {
            strokeImage.SetActive(true);
        }
        else
        {
            strokeImage.SetActive(false);
        }

        if (mapManager.IsUnlocked(mapIndex))
        {
            GetComponent<Button>().interactable = true;
            lockImage.SetActive(false);

            int bestScore = GameManager.Instance.ScoreMngr.GetBestScore(mapIndex);
            if (bestScore > 0)
            {
                bestScoreText.gameObject.SetActive(true);
                bestScoreText.text = Localization.GetString("Best") + " " + bestScore;
            }
            else
            {
                bestScoreText.gameObject.SetActive(false);
            }
        }
        else
        {
            GetComponent<Button>().interactable = false;
            lockImage.SetActive(true);
            bestScoreText.gameObject.SetActive(false);
        }
    }
}
