/*
 * Spawns the selected map prefab as a child table and keeps map unlocks and the selection in
 * PlayerPrefs. LevelUp places a different random table nextLevelDistance further along z and
 * clears the balls. Its coroutine then slides the camera and combo bar forward, rebuilds the road
 * and bullets, shifts the walls, resets bonus progress and restarts the balls. Road reads this
 * mapIndex as well, so it follows the new table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class MapManager : MonoBehaviour
{
    public const string KeyMapUnlockPrefix = "MapUnlock";
    public const string KeySelectedMapIndex = "SelectedMapIndex";
    public const string KeyUnlockedMapCount = "UnlockedMapCount";

    public GameObject[] maps;
    public BonusProgress bonusProgress;

    private BallManager ballManager;
    private Road road;
    private float firstCameraPositionZ;
    private BulletManager bulletManager;
    private GameObject wallColliders;
    private GameObject comboBar;
    /// <summary>
    /// Stays -1 only until the first GetSelectedMapIndex call; LevelUp later overwrites it with the
    /// new table's number.
    /// </summary>
    private int mapIndex = -1;
    private float nextLevelDistance = 10;

    private void Start()
    {
        SpawnMap(GetSelectedMapIndex());
        ballManager = GameObject.Find("BallManager").GetComponent<BallManager>();
        road = GameObject.Find("Road").GetComponent<Road>();
        bulletManager = GameObject.Find("BulletManager").GetComponent<BulletManager>();
        wallColliders = GameObject.Find("WallColliders");
        comboBar = GameObject.Find("ComboBar");

        // Kept so the road and bullet resets get the distance the camera has travelled since play
        // began.
        firstCameraPositionZ = Camera.main.transform.position.z;
    }

    public void LevelUp()
    {
        GameObject oldTable = transform.GetChild(0).gameObject;
        // The old table's number is the first run of digits in its instance name, such as 2 for
        // Table2(Clone); a name without digits makes int.Parse throw.
        int oldMapIndex = int.Parse(Regex.Match(oldTable.name, @"\d+").Value);
        // Picks again only while the pick equals the old number, so the new table differs from the
        // one it replaces.
        while (mapIndex == oldMapIndex)
        {
            mapIndex = UnityEngine.Random.Range(0, maps.Length);
        }

        GameObject nextTable = SpawnMap(mapIndex);
        nextTable.transform.position = new Vector3(nextTable.transform.position.x, nextTable.transform.position.y, oldTable.transform.position.z + nextLevelDistance);

        // Balls are stopped and destroyed before the move; FirstMove restarts them once the camera
        // arrives.
        ballManager.isMoveAble = false;
        while (ballManager.balls.Count > 0)
        {
            Destroy(ballManager.balls[0].gameObject);
            ballManager.balls.RemoveAt(0);
        }

        StartCoroutine(MoveToLevelUp(oldTable));
    }

    private IEnumerator MoveToLevelUp(GameObject oldTable)
    {
        float nextZ = Camera.main.transform.position.z + nextLevelDistance;

        // Steps 0.5 roughly every 0.016 seconds, so the default distance of 10 takes 20 steps, and
        // the combo bar moves with the camera.
        while (nextZ > Camera.main.transform.position.z)
        {
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z + 0.5f);
            comboBar.transform.position = new Vector3(comboBar.transform.position.x, comboBar.transform.position.y, comboBar.transform.position.z + 0.5f);   
            yield return new WaitForSeconds(0.016f);
        }
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, nextZ);

        // The offset is the total camera travel, e.g. 10 after the first level-up and 20 after the
        // second.
        road.SetRoad(Camera.main.transform.position.z - firstCameraPositionZ);
        bulletManager.Reset(Camera.main.transform.position.z - firstCameraPositionZ);
        wallColliders.transform.position = new Vector3(wallColliders.transform.position.x, wallColliders.transform.position.y, wallColliders.transform.position.z + nextLevelDistance);

        bonusProgress.Reset();
        StartCoroutine(ballManager.FirstMove());
        Destroy(oldTable);
    }

    /// <summary>
    /// The first call reads the map saved under KeySelectedMapIndex, map 0 when none is saved, and
    /// keeps it.
    /// </summary>
    public int GetSelectedMapIndex()
    {
        if (mapIndex == -1)
        {
            return mapIndex = PlayerPrefs.GetInt(KeySelectedMapIndex, 0);
        }

        return mapIndex;
    }

    private GameObject SpawnMap(int mapIndex)
    {
        GameObject table = Instantiate(maps[mapIndex]);
        table.transform.SetParent(transform);
        table.transform.localPosition = maps[mapIndex].transform.position;

        return table;
    }

    public bool IsUnlocked(int mapIndex)
    {
        // Map 0 needs no saved key; map 3, for example, counts as unlocked only when MapUnlock3
        // holds 1.
        if (mapIndex == 0)
        {
            return true;
        }

        return PlayerPrefs.GetInt(KeyMapUnlockPrefix + mapIndex, 0) == 1;
    }

    public void UnlockMap(int mapIndex)
    {
        PlayerPrefs.SetInt(KeyMapUnlockPrefix + mapIndex, 1);
        // The count defaults to 1 for map 0, so the first unlock on a fresh save stores 2; every
        // call adds 1.
        PlayerPrefs.SetInt(KeyUnlockedMapCount, PlayerPrefs.GetInt(KeyUnlockedMapCount, 1) + 1);
    }

    public void ChangeSelectedMapIndex(int mapIndex)
    {
        PlayerPrefs.SetInt(KeySelectedMapIndex, mapIndex);
    }

    public bool IsAllMapsUnlocked()
    {
        return PlayerPrefs.GetInt(KeyUnlockedMapCount, 1) >= maps.Length;
    }
}
