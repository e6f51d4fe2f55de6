/*
 * Drives the game's first scene through the engine's frame loop and checks what players see:
 * screen fitting, the saved map and its intro, levelling up, the map selector and unlocker, road
 * shape, bullets and ad buttons. Each test seeds PlayerPrefs keys, which MapManager and
 * ScoreManager expose as constants, then loads the scene with Load. It advances time with
 * Engine.Step, Engine.Run or GameScene.RunUntil and inspects objects it finds by name or tag.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VoodooSauceInternal;
using Xunit;

// The stand-in engine's state is global.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's scene 0 and drives it as the engine would.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xUnit builds a fresh instance for every test, so clearing PlayerPrefs here keeps one test's
    /// saved map, unlocks or scores from reaching the next.
    /// </summary>
    public JobTests()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// The resolution is set before the scene loads so that its screen fitting sees it; the
    /// defaults give a 1080x1920 portrait screen.
    /// </summary>
    private static MapManager Load(int width = 1080, int height = 1920)
    {
        Screen.SetResolution(width, height, true);
        GameScene.Load();
        return GameScene.Find<MapManager>("MapManager");
    }

    /// <summary>
    /// The board in play is the MapManager's first child, an instantiated map such as
    /// "Map0(Clone)"; during a level change a second board sits at child 1.
    /// </summary>
    private static Transform Board()
    {
        return GameObject.Find("MapManager").transform.GetChild(0);
    }

    [Fact]
    public void ScreenFitChangesTheSceneOnlyOn1125x2436()
    {
        // A 1125x2436 portrait screen gets camera size 6.5, canvas match 0.6 and the score text
        // lowered to -180, while the same size turned landscape keeps 5, 0 and -100.
        Load(1125, 2436);
        Assert.Equal(6.5f, Camera.main.orthographicSize);
        Assert.Equal(0.6f, GameScene.Find<CanvasScaler>("Canvas").matchWidthOrHeight);
        Assert.Equal(new Vector2(0, -180), GameScene.Find<RectTransform>("ScoreText").anchoredPosition);

        Load(2436, 1125);
        Assert.Equal(5f, Camera.main.orthographicSize);
        Assert.Equal(0f, GameScene.Find<CanvasScaler>("Canvas").matchWidthOrHeight);
        Assert.Equal(new Vector2(0, -100), GameScene.Find<RectTransform>("ScoreText").anchoredPosition);
    }

    /// <summary>
    /// A saved index of 2 starts map 2 with its road at (10.45, 11.60); -1 saves nothing, so map 0
    /// is played, starting at (10.0, 8.5).
    /// </summary>
    [Theory]
    [InlineData(2, 2, 10.45f, 11.60f)]
    [InlineData(-1, 0, 10.0f, 8.5f)]
    public void GameStartsOnTheSavedMapWithItsIntro(int savedMap, int playedMap, float startX, float startZ)
    {
        if (savedMap >= 0)
        {
            PlayerPrefs.SetInt(MapManager.KeySelectedMapIndex, savedMap);
        }

        Load();
        Assert.Equal("Map" + playedMap + "(Clone)", Board().gameObject.name);
        Road road = GameScene.Find<Road>("Road");
        Assert.Equal(startX, road.tracks[0].x);
        Assert.Equal(startZ, road.tracks[0].z);
        // Before the intro runs, the road's only child sits at the last track point, lowered to y
        // -0.2.
        Vector3 end = road.tracks[road.tracks.Count - 1];
        Assert.Equal(new Vector3(end.x, -0.2f, end.z), road.transform.GetChild(0).position);

        GameScene.RunUntil(() => road.transform.childCount == 2);
        Vector3 start = new Vector3(road.tracks[0].x, -0.2f, road.tracks[0].z);
        Assert.Equal(start, road.transform.GetChild(0).position);
        Assert.Equal(start, road.transform.GetChild(1).position);
        // After the intro's second child appears, 29 frames still show no balls and the 30th
        // removes both children and places 20 balls, the first exactly on track point 0.
        Engine.Run(29);
        BallManager ballManager = GameScene.Find<BallManager>("BallManager");
        Assert.Equal(2, road.transform.childCount);
        Assert.Empty(ballManager.balls);
        Engine.Run(1);
        Assert.Equal(0, road.transform.childCount);
        Assert.Equal(20, ballManager.balls.Count);
        Assert.Equal(road.tracks[0], ballManager.balls[0].transform.position);

        Engine.Run(30);
        // IndexOf can find a ball only because balls stand exactly on track points; after 30 more
        // frames the lead ball has moved on and the second trails at a lower index.
        int first = road.tracks.IndexOf(ballManager.balls[0].transform.position);
        Assert.True(first > 0);
        Assert.True(road.tracks.IndexOf(ballManager.balls[1].transform.position) < first);
    }

    [Fact]
    public void LevelUpMovesToTheNextBoard()
    {
        MapManager mapManager = Load();
        BallManager ballManager = GameScene.Find<BallManager>("BallManager");
        Road road = GameScene.Find<Road>("Road");
        // Waits for the balls to be free to move so the level change starts from a settled board,
        // and notes the camera's z to measure the shift.
        GameScene.RunUntil(() => ballManager.isMoveAble);
        float cameraZ = Camera.main.transform.position.z;

        // One step after LevelUp the balls are gone and frozen while the next board waits 10 units
        // further along z beside the old one.
        mapManager.LevelUp();
        Engine.Step();
        Assert.Empty(ballManager.balls);
        Assert.False(ballManager.isMoveAble);
        Assert.Equal(2, mapManager.transform.childCount);
        Transform board = mapManager.transform.GetChild(1);
        Assert.NotEqual("Map0(Clone)", board.gameObject.name);
        Assert.Equal(10f, board.position.z);

        // When play resumes the old board is gone and the camera, combo bar, wall colliders and
        // the one ball (to z 17) have all moved by the same 10 units, with the bonus bar emptied.
        GameScene.RunUntil(() => ballManager.isMoveAble);
        Assert.Same(board, Board());
        Assert.Equal(1, mapManager.transform.childCount);
        Assert.Equal(20, ballManager.balls.Count);
        Assert.Equal(cameraZ + 10, Camera.main.transform.position.z);
        Assert.Equal(10f, GameObject.Find("ComboBar").transform.position.z);
        Assert.Equal(10f, GameObject.Find("WallColliders").transform.position.z);
        Assert.Equal(17f, Assert.Single(GameObject.FindGameObjectsWithTag("Ball")).transform.position.z);
        Assert.Equal(0f, GameScene.Find<Image>("BonusBar").fillAmount);
        float shiftedStartZ = road.tracks[0].z;
        // SetRoad(0) rebuilds the track for the new board without the shift, so its start lies 10
        // lower; the 3-digit precision absorbs float drift.
        road.SetRoad(0);
        Assert.Equal(shiftedStartZ - 10, road.tracks[0].z, 3);
    }

    [Fact]
    public void MapSelectorShowsTheMapsAndRestartsOnTheChosenOne()
    {
        // Map 2 is unlocked with a best of 75 and map 1 stays locked; as the assertions use them,
        // a button's child 0 marks the selected map, child 1 the lock and child 2 the best-score
        // text.
        PlayerPrefs.SetInt(MapManager.KeyMapUnlockPrefix + 2, 1);
        PlayerPrefs.SetInt(ScoreManager.KeyBestScorePrefix + 2, 75);
        Load();
        GameScene.mapSelectorScreen.SetActive(true);
        Func<int, Transform> button = i => GameObject.Find("MapButton" + i).transform;
        Assert.True(button(0).GetChild(0).gameObject.activeSelf);
        Assert.False(button(0).GetChild(2).gameObject.activeSelf);
        Assert.False(button(2).GetChild(1).gameObject.activeSelf);
        Assert.Equal("Best 75", button(2).GetChild(2).GetComponent<Text>().text);
        Assert.True(button(1).GetChild(1).gameObject.activeSelf);

        // A locked map ignores the click: map 0 stays marked and no index is saved.
        button(1).GetComponent<Button>().Click();
        Assert.True(button(0).GetChild(0).gameObject.activeSelf);
        Assert.Equal(-1, PlayerPrefs.GetInt(MapManager.KeySelectedMapIndex, -1));

        GameManager game = GameManager.Instance;
        // An unlocked map takes the mark and its index is saved, yet the running game is kept
        // while the selector stays open.
        button(2).GetComponent<Button>().Click();
        Engine.Step();
        Assert.Same(game, GameManager.Instance);
        Assert.False(button(0).GetChild(0).gameObject.activeSelf);
        Assert.True(button(2).GetChild(0).gameObject.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt(MapManager.KeySelectedMapIndex, -1));

        // Going back restarts the game within two frames on the saved map 2.
        GameScene.Find<Button>("BackButton").Click();
        Engine.Run(2);
        Assert.NotSame(game, GameManager.Instance);
        Assert.Equal("Map2(Clone)", Board().gameObject.name);

        game = GameManager.Instance;
        GameScene.mapSelectorScreen.SetActive(true);
        // Picking the map already in play restarts the game after one frame, without going back.
        button(2).GetComponent<Button>().Click();
        Engine.Step();
        Assert.NotSame(game, GameManager.Instance);
    }

    [Fact]
    public void MapUnlockerUnlocksAndSelectsALockedMap()
    {
        // With maps 1 and 2 unlocked and a count of 3, opening the unlock screen picks map 3,
        // unlocks and selects it, raises the count to 4 and shows its sprite.
        PlayerPrefs.SetInt(MapManager.KeyMapUnlockPrefix + 1, 1);
        PlayerPrefs.SetInt(MapManager.KeyMapUnlockPrefix + 2, 1);
        PlayerPrefs.SetInt(MapManager.KeyUnlockedMapCount, 3);
        MapManager mapManager = Load();
        GameScene.mapUnlockScreen.SetActive(true);
        Assert.True(mapManager.IsUnlocked(3));
        Assert.Equal(4, PlayerPrefs.GetInt(MapManager.KeyUnlockedMapCount, 1));
        Assert.Equal(3, PlayerPrefs.GetInt(MapManager.KeySelectedMapIndex, -1));
        Assert.Equal("Map3", GameScene.Find<Image>("UnlockedMap").sprite.name);
    }

    [Fact]
    public void UnlocksFollowTheSavedKeysAndCount()
    {
        // With nothing saved only map 0 is unlocked.
        MapManager mapManager = Load();
        Assert.True(mapManager.IsUnlocked(0));
        Assert.False(mapManager.IsUnlocked(1));
        Assert.False(mapManager.IsAllMapsUnlocked());

        // IsAllMapsUnlocked follows the saved count alone, so a count of 4 needs no per-map keys,
        // and the unlock screen then changes no selection, count or sprite.
        PlayerPrefs.SetInt(MapManager.KeyUnlockedMapCount, 4);
        Assert.True(mapManager.IsAllMapsUnlocked());
        GameScene.mapUnlockScreen.SetActive(true);
        Assert.Equal(-1, PlayerPrefs.GetInt(MapManager.KeySelectedMapIndex, -1));
        Assert.Equal(4, PlayerPrefs.GetInt(MapManager.KeyUnlockedMapCount, 1));
        Assert.Null(GameScene.Find<Image>("UnlockedMap").sprite);
    }

    [Fact]
    public void EachRoadIsUnbrokenAndAMapWithoutOneHasNoPoints()
    {
        MapManager mapManager = Load();
        Road road = GameScene.Find<Road>("Road");
        // mapIndex is private, so reflection sets it; MapCount, one past the last map, gives an
        // empty road.
        FieldInfo mapIndex = typeof(MapManager).GetField("mapIndex", BindingFlags.Instance | BindingFlags.NonPublic);
        mapIndex.SetValue(mapManager, GameScene.MapCount);
        road.SetRoad(0);
        Assert.Empty(road.tracks);
        Assert.Equal(0, road.trackCount);

        // Ends on map 0, the one played, so the scene's intro goes on over the same road.
        for (int map = GameScene.MapCount - 1; map >= 0; map--)
        {
            mapIndex.SetValue(mapManager, map);
            road.SetRoad(0);
            Assert.Equal(road.tracks.Count, road.trackCount);
            for (int i = 1; i < road.tracks.Count; i++)
            {
                Vector3 gap = road.tracks[i] - road.tracks[i - 1];
                // Neighbouring points must lie under 0.01 apart, so a road has no jumps; the
                // message names the failing map and point.
                Assert.True(Math.Sqrt(gap.x * gap.x + gap.y * gap.y + gap.z * gap.z) < 0.01, "map " + map + ", point " + i);
            }
        }
    }

    [Fact]
    public void FrameReplacesABallWithExactlyOneNewBullet()
    {
        Load();
        GameObject frame = GameObject.Find("Frame");
        // A collision with something that is not a ball leaves the wall colliders in place.
        frame.SendMessage("OnCollisionEnter", new Collision(GameObject.Find("WallColliders")));
        Engine.Step();
        Assert.NotNull(GameObject.Find("WallColliders"));
        GameObject bullet = Assert.Single(GameObject.FindGameObjectsWithTag("Ball"));

        // Hitting the ball destroys it and puts exactly one new bullet at the BulletManager's
        // position.
        frame.SendMessage("OnCollisionEnter", new Collision(bullet));
        Engine.Step();
        GameObject newBullet = Assert.Single(GameObject.FindGameObjectsWithTag("Ball"));
        Assert.NotSame(bullet, newBullet);
        Assert.Equal(GameObject.Find("BulletManager").transform.position, newBullet.transform.position);
    }

    [Fact]
    public void AdButtonsShowTheirAdsAndANullAdDisablesItsButton()
    {
        Load();
        NetworkAdsButtons panel = GameScene.Find<NetworkAdsButtons>("NetworkAdsPanel");
        // A null rewarded ad leaves its button not interactable, so Button.Click skips it and the
        // console shows only the banner and interstitial.
        panel.SetAds("Test network", new BannerAd("banner"), new InterstitialAd("interstitial"), null);
        Assert.Equal("Test network", GameScene.Find<Text>("NetworkName").text);
        Assert.False(panel.GetRVBtn().interactable);

        TextWriter console = Console.Out;
        StringWriter shown = new StringWriter();
        Console.SetOut(shown);
        panel.GetBannerBtn().Click();
        panel.GetFSBtn().Click();
        panel.GetRVBtn().Click();
        Console.SetOut(console);
        Assert.Equal(new[] { "BannerAd shown: banner", "InterstitialAd shown: interstitial" },
            shown.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
    }
}
