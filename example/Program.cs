/*
 * Drives the game from outside the way the engine would: it loads the scene, steps frames, sends
 * collisions as messages, clicks buttons and turns screens on, then prints the state the scripts
 * leave behind. Each stage builds on the one before, because PlayerPrefs and the scene's objects
 * carry over. Starts, Updates, coroutines, Destroys and scene loads happen only in frames stepped
 * through Engine. Lookups go by object name and child index, so they depend on the names and child
 * order GameScene builds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VoodooSauceInternal;

/// <summary>
/// Does the engine's part: loads the game's scene, runs its frames and delivers clicks and
/// collisions, playing each job once and printing what the game's code did.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length == 2)
        {
            // Exactly two arguments are read, as width and height, and a non-number throws
            // FormatException. The resolution is set before Load so the scripts see it from their
            // first frame.
            Screen.SetResolution(int.Parse(args[0]), int.Parse(args[1]), true);
        }

        GameScene.Load();
        Console.WriteLine("Screen " + Screen.width + "x" + Screen.height + ": camera size " + Camera.main.orthographicSize
            + ", canvas match " + GameScene.Find<CanvasScaler>("Canvas").matchWidthOrHeight
            + ", UI position (" + GameScene.Find<RectTransform>("ScoreText").anchoredPosition.x + ", "
            + GameScene.Find<RectTransform>("ScoreText").anchoredPosition.y + ")");

        Console.WriteLine("Game start:");
        PrintLevel();
        PlayIntro();

        GameObject frame = GameObject.Find("Frame");
        frame.SendMessage("OnCollisionEnter", new Collision(GameObject.Find("WallColliders")));
        // Destroy takes effect only at the end of a frame, so a step is needed before the Find
        // below can report the walls gone.
        Engine.Step();
        Console.Write("Frame: the walls hit it and are " + (GameObject.Find("WallColliders") == null ? "destroyed" : "left alone")
            + ", bullets " + GameObject.FindGameObjectsWithTag("Ball").Length);
        GameObject bullet = GameObject.FindGameObjectsWithTag("Ball")[0];
        frame.SendMessage("OnCollisionEnter", new Collision(bullet));
        Engine.Step();
        GameObject[] bullets = GameObject.FindGameObjectsWithTag("Ball");
        // A destroyed object does not become null here, so the check is whether the old bullet
        // still appears among the active Ball objects. bullets[0] is taken to be the newly spawned
        // bullet.
        Console.WriteLine("; the bullet hits it and is " + (Array.IndexOf(bullets, bullet) < 0 ? "destroyed" : "left alone")
            + ", bullets " + bullets.Length + ", the new one at " + bullets[0].transform.position);

        MapManager mapManager = GameScene.Find<MapManager>("MapManager");
        mapManager.LevelUp();
        Engine.Step();
        Console.WriteLine("Level up: balls now " + GameScene.Find<BallManager>("BallManager").balls.Count);
        PlayIntro();
        PrintLevel();
        Console.WriteLine("  camera z " + Camera.main.transform.position.z + ", combo bar z " + GameObject.Find("ComboBar").transform.position.z
            + ", wall colliders z " + GameObject.Find("WallColliders").transform.position.z
            + ", bullet at " + GameObject.FindGameObjectsWithTag("Ball")[0].transform.position
            + ", bonus bar " + GameScene.Find<Image>("BonusBar").fillAmount);

        // Activating the screen runs its Awake and OnEnable at once, so whatever they save to
        // PlayerPrefs is read back below without stepping a frame. Its Start stays queued.
        GameScene.mapUnlockScreen.SetActive(true);
        Console.WriteLine("Map unlock: map " + PlayerPrefs.GetInt(MapManager.KeySelectedMapIndex, 0) + " unlocked and selected, "
            + PlayerPrefs.GetInt(MapManager.KeyUnlockedMapCount, 1) + " maps unlocked, sprite shown "
            + GameScene.Find<Image>("UnlockedMap").sprite.name);
        // The screen is deactivated before any step, so the next step drops the queued Start
        // because the object is no longer active in the hierarchy.
        GameScene.mapUnlockScreen.SetActive(false);

        PlayerPrefs.SetInt(ScoreManager.KeyBestScorePrefix + 0, 120);
        Console.WriteLine("Map selector (a best score of 120 saved for map 0):");
        GameScene.mapSelectorScreen.SetActive(true);
        PrintMapButtons();
        // The selection is saved before the clicks so the later print can compare it with the
        // selection the clicks leave.
        int unlocked = PlayerPrefs.GetInt(MapManager.KeySelectedMapIndex, 0);
        for (int i = 1; i < GameScene.MapCount; i++)
        {
            Console.WriteLine("  clicking map " + i);
            GameScene.Find<Button>("MapButton" + i).Click();
        }

        PrintMapButtons();
        Console.WriteLine("  saved selection: map " + PlayerPrefs.GetInt(MapManager.KeySelectedMapIndex, 0) + " (map " + unlocked + " is the unlocked one)");
        Console.WriteLine("  clicking back");
        GameScene.Find<Button>("BackButton").Click();
        // A scene load requested during the click waits for the end of the frame. The first frame
        // rebuilds the scene and the second runs its Starts. PlayerPrefs is static, so saved
        // values outlive the reload.
        Engine.Run(2);
        Console.WriteLine("Restarted:");
        PrintLevel();

        NetworkAdsButtons adsButtons = GameScene.Find<NetworkAdsButtons>("NetworkAdsPanel");
        adsButtons.SetAds("Test network", new BannerAd("test banner"), null, new RewardedVideoAd("test video"));
        Console.WriteLine("Ad test panel: network " + GameScene.Find<Text>("NetworkName").text + "; banner "
            + Interactable(adsButtons.GetBannerBtn()) + ", interstitial " + Interactable(adsButtons.GetFSBtn())
            + ", rewarded video " + Interactable(adsButtons.GetRVBtn()) + "; clicking each:");
        adsButtons.GetBannerBtn().Click();
        adsButtons.GetFSBtn().Click();
        adsButtons.GetRVBtn().Click();
    }

    private static void PrintLevel()
    {
        Road road = GameScene.Find<Road>("Road");
        Transform board = GameObject.Find("MapManager").transform.GetChild(0);
        Console.WriteLine("  map played " + GameScene.Find<MapManager>("MapManager").GetSelectedMapIndex() + ", board " + board.gameObject.name
            + " at " + board.position + ", road of " + road.trackCount + " points from " + road.tracks[0] + " to " + road.tracks[road.tracks.Count - 1]);
    }

    private static void PlayIntro()
    {
        Transform road = GameObject.Find("Road").transform;
        // Each wait counts from its own start, so the counts are summed to give the frame since
        // the intro began. The road first gets one child, then two, then none.
        int frames = GameScene.RunUntil(() => road.childCount > 0);
        Console.WriteLine("  intro from frame " + frames + ": the track tip starts at " + road.GetChild(0).position);
        frames += GameScene.RunUntil(() => road.childCount == 2);
        Console.WriteLine("  frame " + frames + ": tip at " + road.GetChild(0).position + ", hole at " + road.GetChild(1).position);
        frames += GameScene.RunUntil(() => road.childCount == 0);
        BallManager ballManager = GameScene.Find<BallManager>("BallManager");
        Console.WriteLine("  frame " + frames + ": tip and hole removed; " + ballManager.balls.Count + " balls at " + ballManager.balls[0].transform.position);
        // Sixty frames are one second of game time. The head moves at most 5 road points a frame,
        // so up to 300 in all. The last of 20 balls trails by 19 × 75 = 1425 points and stays at
        // the road's start until the head index passes that.
        Engine.Run(60);
        Console.WriteLine("  a second later the first ball is at " + ballManager.balls[0].transform.position
            + ", the last at " + ballManager.balls[ballManager.balls.Count - 1].transform.position);
    }

    private static void PrintMapButtons()
    {
        for (int i = 0; i < GameScene.MapCount; i++)
        {
            Transform button = GameObject.Find("MapButton" + i).transform;
            // Child indices 0, 1 and 2 are Stroke, Lock and BestScore in GameScene's build order.
            // activeSelf reads each child's own flag, not its parent's.
            Text best = button.GetChild(2).GetComponent<Text>();
            Console.WriteLine("  map " + i + ": stroke " + (button.GetChild(0).gameObject.activeSelf ? "on" : "off")
                + ", " + (button.GetChild(1).gameObject.activeSelf ? "locked" : "unlocked") + ", button " + Interactable(button.GetComponent<Button>())
                + (best.gameObject.activeSelf ? ", \"" + best.text + "\"" : ""));
        }
    }

    private static string Interactable(Button button)
    {
        return button.interactable ? "enabled" : "disabled";
    }
}
