/*
 * Drives the game through text commands sent to Example and checks the results in GAME.instance,
 * GameData.instance, PlayerPrefs and the objects in the scene. The constructor runs before every
 * test and wipes the saved profile, so each test starts as a new player. Restart starts the engine
 * again but keeps PlayerPrefs, so tests can check what survives saving. The helpers look up the
 * car, the coin label and the screenshot files again on every access, because a restart or a scene
 * reload replaces those objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as example/ does, for a new player: the scene "Main" is loaded and one frame has run.
public class GameTests
{
    /// <summary>
    /// Folder scanned by the screenshot test, which creates it if missing and deletes the matching
    /// files before and after it runs.
    /// </summary>
    private const string ShotFolder = "/Users/teltator/Desktop/UR/";

    /// <summary>
    /// xUnit makes a new instance for each test, so this runs once per test: Reset drops the last
    /// test's objects, DeleteAll erases the saved profile, and Start(0) loads the scene with time
    /// factor 0.
    /// </summary>
    public GameTests()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Example.Start(0);
    }

    /// <summary>
    /// Unlike the constructor, this leaves PlayerPrefs alone, so the new session reads back what
    /// the last one saved; the screenshot test passes 2.5 here.
    /// </summary>
    private static void Restart(float timeFactor = 0)
    {
        Engine.Reset();
        Example.Start(timeFactor);
    }

    private static GameObject PlayerCar
    {
        // Looked up by name on every access, so after a reload it returns the new car rather than
        // the destroyed one.
        get { return GameObject.Find("Car"); }
    }

    private static string TopBarText
    {
        get { return UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_TOP).GetComponent<UI_TopBar>().coinsText.text; }
    }

    private static string[] Shots
    {
        get { return Directory.GetFiles(ShotFolder, "Screenshot*.png"); }
    }

    /// <summary>
    /// Each number becomes the command "trigger WaypointN", run in the given order; for example,
    /// Trigger(0, 1, 2, 3, 0) passes every waypoint once and crosses the line again.
    /// </summary>
    private static void Trigger(params int[] waypoints)
    {
        foreach (int waypoint in waypoints)
        {
            Example.Run("trigger Waypoint" + waypoint);
        }
    }

    [Fact]
    public void NewPlayerGetsTheStartingProfileAndASavedOneIsReadBack()
    {
        GAME.UserGameData user = GAME.instance.user;
        // A new player has 2500 coins and owns car 0 and avatar 0, saved as comma-terminated lists
        // such as "0,".
        Assert.Equal((2500, 0, 0), (user.coins, user.currentCarId, user.currentAvatarId));
        Assert.Equal(new[] { 0 }, user.carsOwned.Select(c => c.id));
        Assert.Equal(new[] { 0 }, user.avatarsOwned.Select(a => a.id));
        Assert.Equal(("0,", "0,"), (PlayerPrefs.GetString("UR_CarsOwned"), PlayerPrefs.GetString("UR_AvatarsOwned")));

        // Writes a profile in that same key format, so Restart must parse it, including the sound
        // flag 0 read back as false.
        PlayerPrefs.SetInt("UR_Coins", 900);
        PlayerPrefs.SetString("UR_CarsOwned", "0,3,");
        PlayerPrefs.SetString("UR_AvatarsOwned", "0,5,");
        PlayerPrefs.SetInt("UR_Car", 3);
        PlayerPrefs.SetInt("UR_Avatar", 5);
        PlayerPrefs.SetInt("UR_Level", 2);
        PlayerPrefs.SetInt("UR_SoundEnabled", 0);
        Restart();
        user = GAME.instance.user;
        Assert.Equal((900, 3, 5, 2, false), (user.coins, user.currentCarId, user.currentAvatarId, user.currentLevelId, user.isSoundEnabled));
        Assert.Equal(new[] { 0, 3 }, user.carsOwned.Select(c => c.id));
        Assert.Equal(new[] { 0, 5 }, user.avatarsOwned.Select(a => a.id));
        // The spawned car follows the saved current car id, not the default 0.
        Assert.Equal(3, PlayerCar.GetComponent<RaceCarScript>().thisCar.id);
    }

    [Fact]
    public void UnlockedCarAndAvatarStayOwnedAfterARestart()
    {
        Example.Run("unlock car 3");
        Example.Run("unlock avatar 5");
        Restart();
        Assert.Equal(new[] { 0, 3 }, GAME.instance.user.carsOwned.Select(c => c.id));
        Assert.Equal(new[] { 0, 5 }, GAME.instance.user.avatarsOwned.Select(a => a.id));
    }

    [Fact]
    public void UnlockLevelSetsItsKeyAndLevelZeroIsAlwaysUnlocked()
    {
        // Level 0 is already unlocked on a fresh profile, while level 4 reads 0 until it is
        // unlocked.
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("isLevel0Unlocked"), PlayerPrefs.GetInt("isLevel4Unlocked")));
        Example.Run("unlock level 4");
        Assert.Equal(1, PlayerPrefs.GetInt("isLevel4Unlocked"));
    }

    [Fact]
    public void SoundIsSavedAndPausesTheListener()
    {
        Example.Run("sound off");
        Restart();
        Assert.False(GAME.instance.user.isSoundEnabled);
        // The listener pause is restored from the saved flag at startup, not only when the command
        // runs.
        Assert.True(AudioListener.pause);
        Example.Run("sound on");
        Assert.False(AudioListener.pause);
        Assert.Equal(1, PlayerPrefs.GetInt("UR_SoundEnabled"));
    }

    [Fact]
    public void CatalogueLooksUpByIdAndClonesCarsWithTheirOwnLapState()
    {
        GameData data = GameData.instance;
        // Cars have ids 0 to 9 and avatars 0 to 19, so ids 10 and 20 are one past the end and
        // return null.
        Assert.Equal((10, 20, 50), (data.cars.Count, data.avatars.Count, data.levels.Count));
        Assert.Equal(("Prodigy", 19), (data.GetCarById(3).carName, data.GetAvatarById(19).id));
        Assert.Null(data.GetCarById(10));
        Assert.Null(data.GetAvatarById(20));
        // Adding a waypoint to the clone leaves the catalogue car's list empty, so the clone has a
        // lap list of its own.
        Car clone = data.CloneCarObject(data.GetCarById(3));
        clone.AddWaypointForLap(0);
        Assert.Equal(("Prodigy", 75000), (clone.carName, clone.carPrice));
        Assert.Empty(data.GetCarById(3).waypointsInCurrentLap);
    }

    [Fact]
    public void RaceCountsLapsMeasuresDistanceAndCompletesAfterTheLevelsLaps()
    {
        Car car = PlayerCar.GetComponent<RaceCarScript>().thisCar;
        RaceManager race = Object.FindObjectOfType<RaceManager>();
        Trigger(0, 1);
        // The distance is updated only while frames run, so time must pass before it is read: 100
        // here, then 0 once the car is moved to the origin.
        Example.Run("wait 0.3");
        Assert.Equal(100, car.distanceToPreviousWaypoint);
        PlayerCar.transform.localPosition = new Vector3(0, 0, 0);
        Example.Run("wait 0.3");
        Assert.Equal(0, car.distanceToPreviousWaypoint);
        // Waypoints 2, 3 and then 0 close the first lap.
        Trigger(2, 3, 0);
        Assert.Equal(1, car.currentLap);
        Trigger(1, 2, 3);
        // A second lap without crossing 0 again does not finish; the crossing of 0 after two full
        // laps does.
        Assert.Empty(race.finishedCars);
        Trigger(0);
        Assert.Equal(new[] { car }, race.finishedCars);
        // Finishing raises coins from 2500 to 3000, saves them and unlocks level 1.
        Assert.Equal((3000, 3000), (GAME.instance.user.coins, PlayerPrefs.GetInt("UR_Coins")));
        Assert.Equal(1, PlayerPrefs.GetInt("isLevel1Unlocked"));
    }

    [Fact]
    public void WaypointsOutOfOrderAndLapsWithOneMissingDoNotCount()
    {
        Car car = PlayerCar.GetComponent<RaceCarScript>().thisCar;
        Trigger(0, 2);
        // Waypoint 2 right after 0 skips 1, so it is ignored: the current waypoint stays 0 and the
        // lap holds one entry.
        Assert.Equal((0, 1), (car.currentWaypoint, car.waypointsInCurrentLap.Count));
        Trigger(1, 3, 0);
        // Waypoint 2 never counted, so passing 1, 3 and then 0 does not complete a lap.
        Assert.Equal(0, car.currentLap);
    }

    [Fact]
    public void EachFinishIsRecordedOnceAndOnlyThePlayerIsPaid()
    {
        RaceManager race = Object.FindObjectOfType<RaceManager>();
        // The first nine triggers finish the race, and the extra 1 and 2 must not list the player
        // twice.
        Trigger(0, 1, 2, 3, 0, 1, 2, 3, 0, 1, 2);
        Car opponent = GameData.instance.CloneCarObject(GameData.instance.GetCarById(1));
        race.RaceComplete(opponent);
        Assert.Equal(new[] { PlayerCar.GetComponent<RaceCarScript>().thisCar, opponent }, race.finishedCars);
        // The opponent's finish is recorded after the player's, but coins stay at the player's
        // 3000.
        Assert.Equal(3000, GAME.instance.user.coins);
    }

    [Fact]
    public void NitroPushesTheCarWhileItDrainsAndTheGaugeShowsTheCharge()
    {
        CarExtras extras = PlayerCar.GetComponent<CarExtras>();
        Example.Run("wait 7");
        // The gauge charges by about 0.01 a second, so after 7 seconds it reads about 0.07.
        Assert.InRange(extras.nosSprite.fillAmount, 0.069f, 0.072f);
        Example.Run("key N");
        Assert.True(extras.nos.activeSelf);
        Example.Run("wait 1");
        Assert.InRange(extras.nosSprite.fillAmount, 0.017f, 0.021f);
        // After one second of nitro the gauge is almost drained and the car has gained forward
        // speed, and by the second second nitro has turned itself off.
        Assert.InRange(PlayerCar.GetComponent<Rigidbody>().velocity.z, 360, 440);
        Example.Run("wait 1");
        Assert.False(extras.nos.activeSelf);
    }

    [Fact]
    public void NitroWillNotStartAtFivePercentOrBelowAndRefillsOnlyToFull()
    {
        CarExtras extras = PlayerCar.GetComponent<CarExtras>();
        Example.Run("wait 4");
        Example.Run("key N");
        // After 4 seconds the charge is about 0.04, so neither the key nor the command starts
        // nitro.
        Example.Run("nos");
        Assert.False(extras.nos.activeSelf);
        Example.Run("wait 100");
        // The fill stops at exactly 1, and the car has not moved because nitro never fired.
        Assert.Equal(1, extras.nosSprite.fillAmount);
        Assert.Equal(0, PlayerCar.GetComponent<Rigidbody>().velocity.z);
    }

    [Fact]
    public void GarageLoadsEveryCarShowsTheCurrentOneAndSwitches()
    {
        GI_Garage garage = Object.FindObjectOfType<GI_Garage>();
        Transform cars = garage.carsParent.transform;
        // Every car is loaded as a child named by its id, from 0 to 9, and none keeps the
        // "(Clone)" suffix.
        Assert.Equal(Enumerable.Range(0, 10).Select(i => i.ToString()), cars.Cast<Transform>().Select(t => t.name));
        Assert.Null(GameObject.Find("0(Clone)"));
        // The current car sits at height 0.25 and the others are parked at 700, so selecting car 3
        // swaps the two heights.
        Assert.Equal((0.25f, 700f), (cars.Find("0").localPosition.y, cars.Find("3").localPosition.y));
        Assert.True(garage.unusedCamera.activeSelf);
        Example.Run("garage 3");
        Assert.Equal((700f, 0.25f), (cars.Find("0").localPosition.y, cars.Find("3").localPosition.y));
        Example.Run("wait 1");
        // The unused camera is switched off within a second of the switch.
        Assert.False(garage.unusedCamera.activeSelf);
    }

    [Fact]
    public void RewardedVideoPaysAHundredCoinsAndTheTopBarShowsThem()
    {
        Assert.Equal("2500", TopBarText);
        Example.Run("video");
        // A watched video adds 100 coins to both memory and PlayerPrefs and refreshes the top bar,
        // while a skipped one adds nothing.
        Assert.Equal((2600, 2600), (GAME.instance.user.coins, PlayerPrefs.GetInt("UR_Coins")));
        Assert.Equal("2600", TopBarText);
        Example.Run("video skip");
        Assert.Equal((2600, 2600), (GAME.instance.user.coins, PlayerPrefs.GetInt("UR_Coins")));
    }

    [Fact]
    public void NoCoinsWhenNoVideoAdIsReady()
    {
        // Builds only the three objects, without loading the scene, so no ad is ready and the
        // showing call leaves the starting 2500 coins unchanged.
        Engine.Reset();
        new GameObject("GameData").AddComponent<GameData>();
        new GameObject("GAME").AddComponent<GAME>();
        AdsManager ads = new GameObject("AdsManager").AddComponent<AdsManager>();
        Assert.False(ads.IsUnityVideoAvailable());
        ads.ShowUnityVideoAd();
        Assert.Equal(2500, GAME.instance.user.coins);
    }

    [Fact]
    public void InterstitialIsShownThenReloadedAndTheBannerShowsAndHides()
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        // The console is captured and restored before the assertion, so a failure cannot leave it
        // redirected.
        Console.SetOut(output);
        Example.Run("banner off");
        Example.Run("interstitial");
        Example.Run("banner on");
        Example.Run("banner on");
        Example.Run("banner off");
        Engine.Reset();
        Engine.RunOn(RuntimePlatform.IPhonePlayer);
        Example.Start(0);
        Example.Run("banner on");
        Console.SetOut(console);
        // Hiding a banner that was never shown prints nothing, a second "banner on" destroys and
        // shows it again, and only the iOS start prints an initialization line and uses the iOS
        // ids.
        Assert.Equal("Interstitial example-interstitial shown\nInterstitial example-interstitial loaded\n"
            + "Banner example-banner shown at the top\nBanner example-banner destroyed\nBanner example-banner shown at the top\n"
            + "Banner example-banner hidden\nUnity Ads initialized for game example-ios-game in test mode\n"
            + "Interstitial example-ios-interstitial loaded\nBanner example-ios-banner shown at the top\n", output.ToString());
    }

    [Fact]
    public void FallbackEventSystemIsMadeOnlyWhenTheSceneHasNone()
    {
        // The scene's own event system forces its input module active, and a second checker adds
        // no further EventSystem.
        Assert.True(Object.FindObjectOfType<StandaloneInputModule>().forceModuleActive);
        new GameObject("Second Checker").AddComponent<EventSystemChecker>();
        Assert.Single(Object.FindObjectsOfType<EventSystem>());
    }

    [Fact]
    public void ResetButtonReloadsTheSceneAndTheProfileStays()
    {
        // References are kept from before the reset: the old car is destroyed, a new one exists,
        // and the single GAME object survives with the 2600 coins from the video.
        GameObject car = PlayerCar;
        GAME game = GAME.instance;
        Example.Run("video");
        Example.Run("button ResetObject");
        Example.Run("wait 0.1");
        Assert.False(car);
        Assert.True(PlayerCar);
        Assert.Same(game, GAME.instance);
        Assert.Single(Object.FindObjectsOfType<GAME>());
        Assert.Equal(("2600", 10), (TopBarText, GameData.instance.cars.Count));
    }

    [Fact]
    public void ScreenshotIsWrittenEveryTimeFactorSecondsOnlyAboveTwo()
    {
        Directory.CreateDirectory(ShotFolder);
        Array.ForEach(Shots, File.Delete);
        // With time factor 0 no screenshot is written.
        Example.Run("wait 3");
        Assert.Empty(Shots);
        Restart(2.5f);
        Example.Run("wait 3");
        // With factor 2.5, one shot exists after 3 seconds and a second after 2.5 more; its first
        // four bytes must match the fixed header.
        string shot = Assert.Single(Shots);
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(shot).Take(4));
        Example.Run("wait 2.5");
        Assert.Equal(2, Shots.Length);
        // The shots are deleted again so a later run starts with an empty folder.
        Array.ForEach(Shots, File.Delete);
    }
}
