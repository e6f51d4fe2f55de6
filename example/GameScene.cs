/*
 * Builds the game's only scene in code and loads it through SceneManager, which runs Build without
 * sending any messages and then wakes the root objects in the order they were made. Build creates
 * the objects the scripts look up by name and wires the references an inspector would set. It also
 * keeps the prefab templates under an inactive holder. The two screens that start inactive are
 * kept in static fields, because lookup by name reaches only active objects. Each reload runs
 * Build again and replaces both fields.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as the engine would load it: the objects the scripts look up by
/// name, the references the inspector would set, and blank placeholder prefabs and sprites.
/// </summary>
public static class GameScene
{
    public const int MapCount = 4;

    /// <summary>
    /// The screens that start inactive, which Find can't reach.
    /// </summary>
    public static GameObject mapSelectorScreen;
    public static GameObject mapUnlockScreen;

    /// <summary>
    /// Registers the scene as scene 0, loads it and runs the first frame.
    /// </summary>
    public static void Load()
    {
        SceneManager.Register(0, Build);
        SceneManager.LoadScene(0);
        // The first frame has nothing to run yet and ends with the pending load, which builds and
        // wakes the scene. The second frame runs the queued Starts and the first Updates.
        Engine.Run(2);
    }

    /// <summary>
    /// Runs frames until done holds, 5000 at most; returns how many ran.
    /// </summary>
    public static int RunUntil(Func<bool> done)
    {
        int frames = 0;
        // done is checked before every step, so a condition that already holds returns 0 with no
        // frame run. Hitting the cap returns 5000 whether or not done became true.
        while (!done() && frames < 5000)
        {
            Engine.Step();
            frames++;
        }

        return frames;
    }

    public static T Find<T>(string name)
    {
        // An inactive or missing object makes GameObject.Find give null, and this line then throws
        // NullReferenceException. That is why the inactive screens are reached through the static
        // fields. A missing component gives default(T).
        return GameObject.Find(name).GetComponent<T>();
    }

    private static void Build()
    {
        // Prefabs are assets: kept under an inactive object, they are not found and never woken.
        GameObject prefabs = Make("Prefabs", null);
        prefabs.SetActive(false);
        GameObject[] maps = new GameObject[MapCount];
        Sprite[] mapSprites = new Sprite[MapCount];
        for (int i = 0; i < MapCount; i++)
        {
            maps[i] = Make("Map" + i, prefabs);
            mapSprites[i] = new Sprite { name = "Map" + i };
        }

        GameObject bullet = Make("Bullet", prefabs);
        // The tag lets FindGameObjectsWithTag count bullets. Copies keep the tag, while this
        // template, under the inactive holder, is never counted.
        bullet.tag = "Ball";

        GameObject camera = Make("Main Camera", null);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(10, 15, 11);
        camera.AddComponent<Camera>().orthographicSize = 5;
        camera.AddComponent<CameraSizeFitter>().iPhoneXSize = 6.5f;

        GameObject canvas = Make("Canvas", null);
        canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<CanvasScaleX>();
        GameObject scoreText = Make("ScoreText", canvas);
        scoreText.AddComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
        scoreText.AddComponent<PositionX>().xPos = new Vector2(0, -180);
        GameObject bonusBar = Make("BonusBar", canvas);
        BonusProgress bonusProgress = bonusBar.AddComponent<BonusProgress>();
        bonusProgress.bar = bonusBar.AddComponent<Image>();

        // Components added during the build are not woken while the loader's loading flag is set.
        // Any Awake that finds an object by name, such as BallManager's lookup of Road, therefore
        // sees the whole scene whatever the creation order.
        Make("GameManager", null).AddComponent<GameManager>();
        MapManager mapManager = Make("MapManager", null).AddComponent<MapManager>();
        mapManager.maps = maps;
        mapManager.bonusProgress = bonusProgress;
        Road road = Make("Road", null).AddComponent<Road>();
        road.trackParticlePref = Make("TrackParticle", prefabs);
        road.trackHolePref = Make("TrackHole", prefabs);
        Make("BallManager", null).AddComponent<BallManager>().ballPref = Make("ChainBall", prefabs);
        GameObject bulletManagerObject = Make("BulletManager", null);
        bulletManagerObject.transform.position = new Vector3(10, 0, 7);
        // BulletManager's Start records this position and spawns the bullet there. Its Reset(z)
        // moves back to that position plus z, so Reset(3) gives (10, 0, 10).
        BulletManager bulletManager = bulletManagerObject.AddComponent<BulletManager>();
        bulletManager.bulletPref = bullet;
        Make("WallColliders", null);
        Make("ComboBar", null);
        Make("Frame", null).AddComponent<FrameController>().bulletManager = bulletManager;

        mapSelectorScreen = Make("MapSelector", canvas);
        MapSelector selector = mapSelectorScreen.AddComponent<MapSelector>();
        selector.mapButtons = new GameObject[MapCount];
        for (int i = 0; i < MapCount; i++)
        {
            GameObject button = Make("MapButton" + i, mapSelectorScreen);
            button.AddComponent<MapButton>().mapIndex = i;
            // Every button calls the same selector method; the index i is stored only on that
            // button's MapButton.
            button.AddComponent<Button>().onClick.AddListener(selector.OnClickMapButton);
            // The children are made in the order Stroke, Lock, BestScore, and Program reads them
            // back by child index 0, 1 and 2, so this order must stay.
            Make("Stroke", button);
            Make("Lock", button);
            Make("BestScore", button).AddComponent<Text>();
            selector.mapButtons[i] = button;
        }

        Make("BackButton", mapSelectorScreen).AddComponent<Button>().onClick.AddListener(selector.OnClickBackButton);
        // The screen is deactivated after it is filled, so the load skips it. Its scripts first
        // get Awake, OnEnable and a queued Start when the screen is set active.
        mapSelectorScreen.SetActive(false);

        mapUnlockScreen = Make("MapUnlocker", canvas);
        MapUnlocker unlocker = mapUnlockScreen.AddComponent<MapUnlocker>();
        unlocker.unlockedMapImage = Make("UnlockedMap", mapUnlockScreen).AddComponent<Image>();
        unlocker.mapSprites = mapSprites;
        mapUnlockScreen.SetActive(false);

        GameObject adsPanel = Make("NetworkAdsPanel", canvas);
        NetworkAdsButtons adsButtons = adsPanel.AddComponent<NetworkAdsButtons>();
        Serialize(adsButtons, "networkName", Make("NetworkName", adsPanel).AddComponent<Text>());
        Serialize(adsButtons, "bannerBtn", Make("BannerButton", adsPanel).AddComponent<Button>());
        Serialize(adsButtons, "fsBtn", Make("InterstitialButton", adsPanel).AddComponent<Button>());
        Serialize(adsButtons, "rvBtn", Make("RewardedVideoButton", adsPanel).AddComponent<Button>());

        Make("EventSystem", null).AddComponent<EventSystem>();
    }

    private static GameObject Make(string name, GameObject parent)
    {
        GameObject gameObject = new GameObject(name);
        if (parent != null)
        {
            // New objects start at the world origin, and SetParent keeps world position. Every
            // parent here is still at the origin when its children are made, so their local
            // positions stay zero.
            gameObject.transform.SetParent(parent.transform);
        }

        return gameObject;
    }

    /// <summary>
    /// Fills a [SerializeField] private field, as the engine's scene loader does.
    /// </summary>
    private static void Serialize(object target, string field, object value)
    {
        // GetField with Instance and NonPublic finds a private field declared on the target's own
        // type. A wrong name gives null, and SetValue then throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
