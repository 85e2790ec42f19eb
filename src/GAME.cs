/*
 * Holds the player's profile and keeps it in PlayerPrefs. The GAME object persists across scenes
 * and rebuilds the profile each time it is enabled, turning stored car and avatar ids into
 * catalogue entries through GameData.instance, so GameData must already be set up. Unlock methods
 * add to the owned lists and write them back at once as comma-terminated id strings. Car pairs
 * catalogue stats with per-race progress: the waypoints passed this lap, the current lap and the
 * last waypoint.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * This script stores all current user data.
 * Contains all methods to create, update user data. 
 * */

[System.Serializable]
public class Car
{
    public int id;
    public string carName;
    public int carPrice;

    public float topSpeed;
    public float nitro;
    public float handling;
    public float brakes;

    public GameObject thisCarObject;

    public enum UserType{AI,PLAYER};
    public UserType carType;

    //All the way point id's added in this data structure is useful in a race to determine whether the car has actally completed
    //a lap. Each car object is its own list and for example when a car goes through the checkpoint for the first time from that point
    // on 1 lap has already been completed. 
    public List<int> waypointsInCurrentLap = new List<int>();
    public int currentLap;
    public int currentWaypoint;

    public float distanceToPreviousWaypoint;

    /// <summary>
    /// Only catalogue stats are set here; race progress starts at lap 0, waypoint 0 and an empty
    /// list.
    /// </summary>
    public Car(int id, string carName, int carPrice, float topSpeed, float nitro, float handling, float brakes)
    {
        this.id = id;
        this.carName = carName;
        this.carPrice = carPrice;
        this.brakes = brakes;

        this.topSpeed = topSpeed;
        this.nitro = nitro;
        this.handling = handling;
    }

    /// <summary>
    /// A waypoint is recorded once per lap; a repeat changes neither the list nor currentWaypoint,
    /// so passing the same waypoint twice counts once.
    /// </summary>
    public void AddWaypointForLap(int number)
    {
        if (!waypointsInCurrentLap.Exists(p => p == number))
        {
            waypointsInCurrentLap.Add(number);
            currentWaypoint = number;
        } else
        {
            Debug.Log("Waypoint already exists");
        }
    }

    /// <summary>
    /// Clearing the list makes the new lap count its waypoints from zero.
    /// </summary>
    public void IncreaseLap()
    {
        currentLap++;
        waypointsInCurrentLap.Clear();
    }
}

public class GAME : MonoBehaviour
{
    public UserGameData user;
    public static GAME instance;

    /// <summary>
    /// The object marks itself persistent, then destroys itself when more than one GAME is found;
    /// otherwise it becomes instance if none is set yet.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (FindObjectsOfType<GAME>().Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            if (instance == null)
            {
                instance = this;
            }
        }
    }

    void OnEnable()
    {
        RetrieveUserData();
    }


    private void RetrieveUserData()
    {
        user = new UserGameData();
        // Ids are stored each followed by a comma, e.g. "0,2,", which Split turns into "0", "2"
        // and a trailing empty entry.
        string carsOwned = PlayerPrefs.GetString("UR_CarsOwned", "");
        string avatarsOwned = PlayerPrefs.GetString("UR_AvatarsOwned", "");
        user.currentCarId = PlayerPrefs.GetInt("UR_Car", 0);
        user.currentAvatarId = PlayerPrefs.GetInt("UR_Avatar", 0);
        user.coins = PlayerPrefs.GetInt("UR_Coins", 2500);
        user.currentLevelId = PlayerPrefs.GetInt("UR_Level", 0);
        user.isSoundEnabled = PlayerPrefs.GetInt("UR_SoundEnabled", 1) > 0;

        string[] arr = carsOwned.Split(',');

        // One element means nothing was stored, since an empty string splits into one empty entry,
        // so car 0 is granted and saved. A single saved car like "0," splits into two and takes
        // the loop.
        if (arr.Length > 1)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                // This skips the empty entry after the last comma.
                if (arr[i] != null && arr[i] != "")
                {
                    user.carsOwned.Add(GameData.instance.GetCarById(int.Parse(arr[i])));
                }
            }
        }
        else
        {
            user.carsOwned.Add(GameData.instance.GetCarById(0));
            SaveCars();
        }

        string[] arr2 = avatarsOwned.Split(',');

        if (arr2.Length > 1)
        {
            for (int i = 0; i < arr2.Length; i++)
            {
                if (arr2[i] != null && arr2[i] != "")
                {
                    user.avatarsOwned.Add(GameData.instance.GetAvatarById(int.Parse(arr2[i])));
                }
            }
        }
        else
        {
            user.avatarsOwned.Add(GameData.instance.GetAvatarById(0));
            SaveAvatars();
        }

        // Level 0 is marked unlocked on every load; UnlockLevel writes other levels under the same
        // key pattern.
        PlayerPrefs.SetInt("isLevel0Unlocked", 1);
        UpdateSound(user.isSoundEnabled);
    }

    public void UnlockLevel(int levelID)
    {
        PlayerPrefs.SetInt("isLevel" + levelID + "Unlocked", 1);
    }

    public void UpdateSound(bool isSoundEnabled)
    {
        if (isSoundEnabled)
        {
            PlayerPrefs.SetInt("UR_SoundEnabled", 1);
        }
        else
        {
            PlayerPrefs.SetInt("UR_SoundEnabled", 0);
        }
        // The stored flag is read back so user.isSoundEnabled matches what was just written.
        user.isSoundEnabled = PlayerPrefs.GetInt("UR_SoundEnabled", 1) > 0;

        // AudioListener.pause silences all game audio at once.
        if (user.isSoundEnabled)
        {
            AudioListener.pause = false;
        } else
        {
            AudioListener.pause = true;
        }
    }

    public void SaveCars()
    {
        string str = "";
        foreach (Car car in user.carsOwned)
        {
            // The trailing comma after each id is the format RetrieveUserData splits on.
            str += car.id + ",";
        }

        Debug.Log("Cars owned by the user are " + str);
        PlayerPrefs.SetString("UR_CarsOwned", str);
        PlayerPrefs.SetInt("UR_Car", user.currentCarId);
    }

    /// <summary>
    /// Only the coin balance is written here; owned items and selections are written by SaveCars
    /// and SaveAvatars.
    /// </summary>
    public void SaveUser()
    {
        PlayerPrefs.SetInt("UR_Coins", user.coins);
    }

    public void SaveAvatars()
    {
        string str = "";
        foreach (UserAvatar avatar in user.avatarsOwned)
        {
            str += (avatar.id + ",");
        }
        Debug.Log("Avatars owned by the user are " + str);
        PlayerPrefs.SetString("UR_AvatarsOwned", str);
        PlayerPrefs.SetInt("UR_Avatar", user.currentAvatarId);
        Debug.Log("Current Avatar id of user is " + user.currentAvatarId);
    }

    /// <summary>
    /// The catalogue entry with the same id is added rather than the passed object, then the list
    /// is saved at once.
    /// </summary>
    public void UnlockCar(Car thisCar)
    {
        int id = thisCar.id;
        user.carsOwned.Add(GameData.instance.GetCarById(id));
        SaveCars();
    }

    public void UnlockAvatar(UserAvatar thisAvatar)
    {
        int id = thisAvatar.id;
        user.avatarsOwned.Add(GameData.instance.GetAvatarById(id));
        SaveAvatars();
    }


    /// <summary>
    /// In-memory profile that RetrieveUserData fills from PlayerPrefs and the Save methods write
    /// back.
    /// </summary>
    public class UserGameData
    {
        //This is the identification number of the car on the user's garage menu
        //Each car must have a unique id starting from 0
        public List<Car> carsOwned = new List<Car>();
        public int currentAvatarId;
        public int currentCarId;

        public List<UserAvatar> avatarsOwned = new List<UserAvatar>();
        public int currentLevelId; // id of current level is user; default value is 0.
        public int coins; // stores the game currency of user. 

        public bool isSoundEnabled = true;
    }
}
