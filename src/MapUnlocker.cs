/*
 * On each enable, unless every map is unlocked, picks a random still-locked map, saves it as both
 * unlocked and selected, and shows its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapUnlocker : MonoBehaviour
{
    public Image unlockedMapImage;
    public Sprite[] mapSprites;

    private MapManager mapManager;

    private void Awake()
    {
        mapManager = GameObject.Find("MapManager").GetComponent<MapManager>();
    }

    private void OnEnable()
    {
        if (mapManager.IsAllMapsUnlocked()) return;

        // Integer Random.Range excludes its upper bound, so picks run from 1 to mapSprites.Length
        // - 1 and never reach map 0.
        int mapIndex = Random.Range(1, mapSprites.Length);
        while (mapManager.IsUnlocked(mapIndex))
        {
            mapIndex = Random.Range(1, mapSprites.Length);
        }
        mapManager.UnlockMap(mapIndex);
        mapManager.ChangeSelectedMapIndex(mapIndex);
        Unlock(mapIndex);
    }

    private void Unlock(int mapIndex)
    {
        unlockedMapImage.sprite = mapSprites[mapIndex];
    }
}
