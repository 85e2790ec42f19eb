// The start: plays the engine's part for the game's scripts. It adds blank car models as resources,
// builds the scene "Main" as the editor would, runs frames and turns typed commands, one a line, into
// the player's input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Example
{
    /// <summary>
    /// One simulated frame lasts a thirtieth of a second; Start runs one, and wait turns seconds
    /// into a count of them.
    /// </summary>
    public const float Step = 1f / 30f;

    /// <summary>
    /// Returned for an empty line, an unknown first word, or a banner, unlock or sound command
    /// whose words match none of the case guards.
    /// </summary>
    private const string Commands = "commands: wait S | key N | button ResetObject | trigger WaypointK | nos | video [skip] | interstitial"
        + " | banner on|off | garage ID | unlock car|avatar|level ID | sound on|off | show";

    public static void Main(string[] args)
    {
        // The optional first argument is the time factor handed to AutoScreenshot, read with the
        // invariant culture so "0.5" parses the same on every locale; with no arguments it is 0.
        Start(args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                string output = Run(line);
                if (output != null)
                {
                    Console.WriteLine(output);
                }
            }
            catch (Exception e)
            {
                // A failing command, such as key with a name that is no KeyCode, is printed and
                // the loop goes on; exceptions in messages the engine sends (Start, Update,
                // SendMessage) are printed by Engine.Send instead and never reach here.
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
    }

    // Adds the car models and the scene, loads it and runs one frame.
    public static void Start(float timeFactor)
    {
        // Ten models, ids 0 to 9, each holding a car controller whose chassis field points at its
        // inactive Chassis child.
        for (int id = 0; id < 10; id++)
        {
            var model = new GameObject(id.ToString());
            var chassis = new GameObject("Chassis");
            chassis.SetActive(false);
            chassis.AddComponent<RCC_Chassis>();
            chassis.transform.parent = model.transform;
            model.AddComponent<RCC_CarControllerV3>().chassis = chassis;
            // AddResource takes the model and its chassis out of the engine's object list and
            // marks them as assets, so Find, FindObjectOfType and Frame skip them and only
            // Resources.Load("Cars/" + id) reaches them.
            Engine.AddResource("Cars/" + id, model);
        }
        Engine.AddScene("Main", () => BuildScene(timeFactor));
        SceneManager.LoadScene("Main");
        Engine.Frame(Step);
    }

    // The object is made inactive, given its component and fields, then activated, as a scene loads.
    private static T Make<T>(string name, Action<T> set = null, GameObject parent = null) where T : Component, new()
    {
        var g = new GameObject(name);
        // While the object is inactive, AddComponent sends no Awake or OnEnable, so both first run
        // at SetActive(true) and already see what set assigned.
        g.SetActive(false);
        g.transform.parent = parent?.transform;
        T component = g.AddComponent<T>();
        set?.Invoke(component);
        g.SetActive(true);
        return component;
    }

    private static void BuildScene(float timeFactor)
    {
        // GameData and GAME come first because the Car's set callback below reads
        // GameData.instance and GAME.instance.
        Make<GameData>("GameData");
        Make<GAME>("GAME");
        Make<AdsManager>("AdsManager", a =>
        {
            a.showUnityVideoAds = true;
            a.showAdmobInterstitials = true;
            a.AndroidUnityGameID = "example-game";
            a.AndroidAdmobBannerID = "example-banner";
            a.AndroidAdmobInterstitialID = "example-interstitial";
            a.iOSUnityGameID = "example-ios-game";
            a.iOSAdmobBannerID = "example-ios-banner";
            a.iOSAdmobInterstitialID = "example-ios-interstitial";
        });
        Make<EventSystemChecker>("EventSystemChecker");
        // PANEL_TOP is made inside UIManager's set, under the still inactive UIManager object, so
        // its own SetActive(true) wakes nothing; UIManager's activation then wakes UIManager
        // before recursing into the child, so UIManager's Awake, which sets instance, runs before
        // the panel's behaviour is woken.
        Make<UIManager>("UIManager", m => m.panels = new[]
        {
            Make<UI_TopBar>("PANEL_TOP", b => b.coinsText = b.gameObject.AddComponent<Text>(), m.gameObject).gameObject
        });
        Make<GI_Garage>("Garage", g =>
        {
            g.carsParent = new GameObject("Cars");
            g.unusedCamera = new GameObject("Unused Camera");
            g.cameraMoving3D = new GameObject("Camera Moving 3D");
            g.cameraStill3D = new GameObject("Camera Still 3D");
        });
        var waypoints = new GameObject("Waypoints Container");
        // Four waypoints on the corners of a 100-unit square: i % 3 == 0 puts 0 and 3 at x 0, and
        // i < 2 puts 0 and 1 at z 0, giving (0,0,0), (100,0,0), (100,0,100), (0,0,100).
        for (int i = 0; i < 4; i++)
        {
            Make<Collider>("Waypoint" + i, c =>
            {
                c.gameObject.tag = "waypoint";
                c.transform.localPosition = new Vector3(i % 3 == 0 ? 0 : 100, 0, i < 2 ? 0 : 100);
            }, waypoints);
        }
        Make<RaceManager>("RaceManager");
        Make<CarExtras>("Car", e =>
        {
            e.gameObject.AddComponent<Rigidbody>();
            // The player's car is a clone of the data for the user's current car, marked PLAYER so
            // that RaceManager.RaceComplete, given this car, adds the level reward, saves and
            // unlocks the next level.
            Car car = GameData.instance.CloneCarObject(GameData.instance.GetCarById(GAME.instance.user.currentCarId));
            car.carType = Car.UserType.PLAYER;
            e.gameObject.AddComponent<RaceCarScript>().thisCar = car;
            e.nos = new GameObject("Nos");
            e.nos.SetActive(false);
            e.nosSprite = new GameObject("Nos Gauge").AddComponent<Image>();
        });
        Make<ForcedReset>("ForcedReset", f => f.gameObject.AddComponent<GUITexture>());
        Make<AutoScreenshot>("AutoScreenshot", a => a.timeFactor = timeFactor);
    }

    // Runs one command; gives what it shows, or null.
    public static string Run(string command)
    {
        // Runs of spaces are dropped; arg is the last word, or empty when there is only one, so
        // "unlock car 3" gives words[1] "car" and arg "3".
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[words.Length - 1] : "";
        GameObject car = GameObject.Find("Car");
        GI_Garage garage = Object.FindObjectOfType<GI_Garage>();
        switch (words.Length > 0 ? words[0] : "")
        {
            case "wait":
                // Seconds become a rounded frame count: "wait 0.1" gives 0.1 / (1/30) = 3 frames,
                // and zero or a negative time runs none.
                for (int i = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Step); i > 0; i--)
                {
                    Engine.Frame(Step);
                }
                return null;
            case "key":
                // The key counts as released only during this one frame, because Frame clears
                // Input's sets at its end.
                Engine.KeyUp(Enum.Parse<KeyCode>(arg));
                Engine.Frame(Step);
                return null;
            case "button":
                Engine.ButtonDown(arg);
                Engine.Frame(Step);
                return null;
            case "trigger":
                GameObject waypoint = GameObject.Find(arg);
                // The car is moved to the waypoint's world position and told of the trigger
                // directly, with no frame run; a name that finds no active object gives a
                // NullReferenceException, which Main prints.
                car.transform.localPosition = waypoint.transform.position;
                car.SendMessage("OnTriggerEnter", waypoint.GetComponent<Collider>());
                return null;
            case "nos":
                car.GetComponent<CarExtras>().startNos();
                return null;
            case "video":
                // Engine.SkipAd makes the next Advertisement.Show report Skipped instead of
                // Finished.
                if (arg == "skip")
                {
                    Engine.SkipAd();
                }
                bool available = AdsManager.instance.IsUnityVideoAvailable();
                AdsManager.instance.ShowUnityVideoAd();
                return "video ad available: " + available;
            case "interstitial":
                AdsManager.instance.ShowAdmobInterstitial();
                return null;
            case "banner" when arg == "on":
                AdsManager.instance.ShowAdmobBanner();
                return null;
            case "banner" when arg == "off":
                AdsManager.instance.HideAdmobBanner();
                return null;
            case "garage":
                garage.SetActiveTrue(garage.ShowCarById(int.Parse(arg)));
                return null;
            // The second word picks the kind and the last gives the id; "unlock 3" matches no
            // guard and returns the command list.
            case "unlock" when words[1] == "car":
                GAME.instance.UnlockCar(GameData.instance.GetCarById(int.Parse(arg)));
                return null;
            case "unlock" when words[1] == "avatar":
                GAME.instance.UnlockAvatar(GameData.instance.GetAvatarById(int.Parse(arg)));
                return null;
            case "unlock" when words[1] == "level":
                GAME.instance.UnlockLevel(int.Parse(arg));
                return null;
            case "sound" when arg == "on" || arg == "off":
                GAME.instance.UpdateSound(arg == "on");
                return null;
            case "show":
                GAME.UserGameData user = GAME.instance.user;
                Car raceCar = car.GetComponent<RaceCarScript>().thisCar;
                CarExtras extras = car.GetComponent<CarExtras>();
                // Coins come both from the user data and from the top bar's text, so the two can
                // be compared; levels unlocked lists each index below levels.Count whose
                // PlayerPrefs key isLevelNUnlocked is 1, and speed is the length of the
                // Rigidbody's velocity.
                return "coins " + user.coins + ", top bar " + UIManager.instance.GetPanel(UIManager.PANELNAME.PANEL_TOP).GetComponent<UI_TopBar>().coinsText.text
                    + "\ncars owned " + string.Join(",", user.carsOwned.Select(c => c.id)) + ", avatars owned " + string.Join(",", user.avatarsOwned.Select(a => a.id))
                    + "\nlevels unlocked " + string.Join(",", Enumerable.Range(0, GameData.instance.levels.Count).Where(i => PlayerPrefs.GetInt("isLevel" + i + "Unlocked") == 1))
                    + "\nsound " + (user.isSoundEnabled ? "on" : "off") + ", AudioListener.pause " + AudioListener.pause
                    + "\ngarage shows car " + garage.currentCarObject?.name + ", spare camera " + (garage.unusedCamera.activeSelf ? "on" : "off")
                    + "\nrace lap " + raceCar.currentLap + ", waypoint " + raceCar.currentWaypoint + ", distance to previous waypoint " + raceCar.distanceToPreviousWaypoint
                    + ", finished: " + string.Join(", ", Object.FindObjectOfType<RaceManager>().finishedCars.Select(c => c.carName))
                    + "\nnitro " + extras.nosSprite.fillAmount.ToString("0.000") + (extras.nos.activeSelf ? " on" : " off")
                    + ", speed " + Vector3.Distance(car.GetComponent<Rigidbody>().velocity, new Vector3())
                    + "\nEventSystem " + (Object.FindObjectOfType<EventSystem>() ? "yes" : "no");
        }
        return Commands;
    }
}
