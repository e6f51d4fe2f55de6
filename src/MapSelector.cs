/*
 * Handles the map screen. The back button restarts the game. A map button click restarts when the
 * current map is picked again, moves the stroke highlight to the clicked map and saves it as the
 * selected map.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapSelector : MonoBehaviour
{
    public GameObject[] mapButtons;
    private MapManager mapManager;

    private void Awake()
    {
        mapManager = GameObject.Find("MapManager").GetComponent<MapManager>();
    }

    public void OnClickBackButton()
    {
        GameManager.Instance.Restart();
    }

    public void OnClickMapButton()
    {
        // The map number comes from the MapButton on the object the event system reports as
        // selected.
        int mapIndex = EventSystem.current.currentSelectedGameObject.GetComponent<MapButton>().mapIndex;
        
        if (mapIndex == mapManager.GetSelectedMapIndex())
        {
            GameManager.Instance.Restart();
        }

        foreach (GameObject mapButton in mapButtons)
        {
            if (mapButton.GetComponent<MapButton>().mapIndex == mapIndex)
            {
                mapButton.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                mapButton.transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        mapManager.ChangeSelectedMapIndex(mapIndex);
    }
}
