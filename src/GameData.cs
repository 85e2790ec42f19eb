/*
 * Defines the fixed catalogue of cars, avatars and levels. The GameData object persists across
 * scenes and fills its three lists in Awake; other scripts read them through instance. GAME and
 * GI_Garage turn stored ids into entries with GetCarById and GetAvatarById, which return the first
 * entry with that id or null. Car and avatar ids run from 0 in list order, and saved profiles
 * refer to entries only by these ids.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One race setup; trackNumber picks the track, so several levels reuse a track with different
/// opponents, laps and reward.
/// </summary>
public class Level
{
    public int trackNumber;
    public string title;
    public int difficulty;
    public int reward;
    public int opponentCars;
    public int totalLaps;

    /// <summary>
    /// Parameter order differs from field order, with opponents before reward. For example,
    /// Level(1, "LEVEL 2", 2, 2, 1000, 2) means track 1, difficulty 2, 2 opponents, reward 1000 and
    /// 2 laps.
    /// </summary>
    public Level(int trackNumber, string title, int difficulty, int opponents, int reward, int totalLaps)
    {

        this.trackNumber = trackNumber;
        this.title = title;
        this.difficulty = difficulty;
        this.opponentCars = opponents;
        this.reward = reward;
        this.totalLaps = totalLaps;
    }
}

/// <summary>
/// Catalogue entry for an avatar: its id and its price.
/// </summary>
public class UserAvatar
{
    public int id;
    public int avatarPrice;

    public UserAvatar(int id, int avatarPrice)
    {
        this.id = id;
        this.avatarPrice = avatarPrice;
    }
}

public class GameData : MonoBehaviour
{
    public List<Car> cars = new List<Car>();
    public List<UserAvatar> avatars = new List<UserAvatar>();
    public List<Level> levels = new List<Level>();

    public string moreGamesLink = "http://moregames.example/mygames";
    public string rateLink = "http://google.com";

    public static GameData instance;

    /// <summary>
    /// As with GAME, a copy destroys itself when another GameData is found. LoadGameData still runs
    /// on that copy, since the code after Destroy carries on.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (FindObjectsOfType<GameData>().Length > 1)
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

        LoadGameData();
    }

    /// <summary>
    /// The lists are appended to without being cleared, so each call adds another full set of
    /// entries.
    /// </summary>
    public void LoadGameData()
    {
        AddDefaultCars();
        AddDefaultAvatars();
        AddDefaultLevels();
    }

    //Each avatar must have a unique id (0 to n)
    private void AddDefaultAvatars()
    {
        //id, price
        avatars.Add(new UserAvatar(0, 0));
        // Avatar 0 costs nothing and is the one GAME grants a new profile; prices then climb to
        // 75000 for id 19.
        avatars.Add(new UserAvatar(1, 1000));
        avatars.Add(new UserAvatar(2, 2000));
        avatars.Add(new UserAvatar(3, 5000));
        avatars.Add(new UserAvatar(4, 7000));
        avatars.Add(new UserAvatar(5, 8000));
        avatars.Add(new UserAvatar(6, 8000));
        avatars.Add(new UserAvatar(7, 8000));
        avatars.Add(new UserAvatar(8, 10000));
        avatars.Add(new UserAvatar(9, 12500));
        avatars.Add(new UserAvatar(10, 15000));
        avatars.Add(new UserAvatar(11, 17500));
        avatars.Add(new UserAvatar(12, 20000));
        avatars.Add(new UserAvatar(13, 25000));
        avatars.Add(new UserAvatar(14, 30000));
        avatars.Add(new UserAvatar(15, 35000));
        avatars.Add(new UserAvatar(16, 40000));
        avatars.Add(new UserAvatar(17, 45000));
        avatars.Add(new UserAvatar(18, 50000));
        avatars.Add(new UserAvatar(19, 75000));
    }

    private void AddDefaultLevels()
    {
        // Columns are track, title, difficulty, opponents, reward and laps. Titles count from 1
        // while the list counts from 0, so LEVEL 1 is levels[0].
        levels.Add(new Level(0, "LEVEL 1", 1, 2, 500, 2));
        levels.Add(new Level(1, "LEVEL 2", 2, 2, 1000, 2));
        levels.Add(new Level(0, "LEVEL 3", 3, 3, 1000, 2)); 
        levels.Add(new Level(2, "LEVEL 4", 4, 4, 2000, 2));
        levels.Add(new Level(4, "LEVEL 5", 4, 2, 5000, 2));
        levels.Add(new Level(2, "LEVEL 6", 5, 3, 10000, 2));
        levels.Add(new Level(5, "LEVEL 7", 6, 3, 15000, 2));
        levels.Add(new Level(3, "LEVEL 8", 6, 3, 15000, 2));
        levels.Add(new Level(6, "LEVEL 9", 6, 3, 15000, 2));
        levels.Add(new Level(2, "LEVEL 10", 7, 3, 25000, 3));
        levels.Add(new Level(1, "LEVEL 11", 7, 3, 25000, 2));
        levels.Add(new Level(0, "LEVEL 12", 7, 3, 25000, 2));
        levels.Add(new Level(2, "LEVEL 13", 8, 3, 25000, 2));
        levels.Add(new Level(3, "LEVEL 14", 8, 3, 25000, 2));
        levels.Add(new Level(4, "LEVEL 15", 8, 3, 25000, 2));
        levels.Add(new Level(5, "LEVEL 16", 9, 3, 25000, 2));
        levels.Add(new Level(6, "LEVEL 17", 9, 3, 25000, 2));
        levels.Add(new Level(1, "LEVEL 18", 9, 3, 25000, 3));
        levels.Add(new Level(0, "LEVEL 19", 10, 3, 30000, 3));
        levels.Add(new Level(2, "LEVEL 20", 10, 3, 30000, 3));
        levels.Add(new Level(0, "LEVEL 21", 10, 3, 30000, 3));
        levels.Add(new Level(2, "LEVEL 22", 10, 3, 30000, 4));
        levels.Add(new Level(5, "LEVEL 23", 10, 3, 35000, 4));
        // Opponent counts range from 1 (LEVEL 32) to 10 (LEVEL 47 to LEVEL 50), and laps from 1
        // (LEVEL 34) to 7 (LEVEL 49).
        levels.Add(new Level(3, "LEVEL 24", 11, 4, 35000, 4));
        levels.Add(new Level(7, "LEVEL 25", 11, 3, 35000, 3));
        levels.Add(new Level(6, "LEVEL 26", 11, 6, 35000, 2));
        levels.Add(new Level(5, "LEVEL 27", 12, 6, 35000, 2));
        levels.Add(new Level(4, "LEVEL 28", 12, 4, 35000, 2));
        levels.Add(new Level(7, "LEVEL 29", 13, 2, 35000, 2));
        levels.Add(new Level(6, "LEVEL 30", 14, 3, 35000, 5));
        levels.Add(new Level(1, "LEVEL 31", 14, 3, 45000, 3));
        levels.Add(new Level(0, "LEVEL 32", 15, 1, 45000, 2));
        levels.Add(new Level(2, "LEVEL 33", 15, 3, 45000, 2));
        levels.Add(new Level(3, "LEVEL 34", 15, 4, 45000, 1));
        levels.Add(new Level(6, "LEVEL 35", 15, 5, 45000, 2));
        levels.Add(new Level(5, "LEVEL 36", 15, 6, 45000, 3));
        levels.Add(new Level(6, "LEVEL 37", 16, 3, 50000, 2));
        levels.Add(new Level(5, "LEVEL 38", 16, 3, 50000, 5));
        levels.Add(new Level(6, "LEVEL 39", 16, 4, 50000, 4));
        levels.Add(new Level(1, "LEVEL 40", 17, 5, 50000, 5));
        levels.Add(new Level(2, "LEVEL 41", 17, 6, 50000, 4));
        levels.Add(new Level(3, "LEVEL 42", 17, 7, 50000, 4));
        levels.Add(new Level(4, "LEVEL 43", 18, 5, 50000, 5));
        levels.Add(new Level(5, "LEVEL 44", 18, 6, 50000, 3));
        levels.Add(new Level(6, "LEVEL 45", 18, 7, 50000, 2));
        levels.Add(new Level(1, "LEVEL 46", 19, 8, 50000, 2));
        levels.Add(new Level(0, "LEVEL 47", 19, 10, 50000, 3));
        levels.Add(new Level(2, "LEVEL 48", 20, 10, 50000, 3));
        levels.Add(new Level(3, "LEVEL 49", 20, 10, 50000, 7));
        levels.Add(new Level(4, "LEVEL 50", 20, 10, 50000, 5));
    }

    private void AddDefaultCars()
    {
        //id, name, price, topSpeed, nitro, handling, brakes
        cars.Add(new Car(0, "Hydra", 0, 6, 0, 5, 5));
        // Car 0 is free and is the default GAME grants a new profile; prices rise to 1500000 for
        // car 9. Stats are plain numbers whose scales vary per car, e.g. car 6 has brakes 18 but
        // handling 3.
        cars.Add(new Car(1, "Onyx", 5000, 7, 3, 4, 7));
        cars.Add(new Car(2, "Dominion", 25000, 9, 5, 7, 9));
        cars.Add(new Car(3, "Prodigy", 75000, 10, 7, 7, 10));
        cars.Add(new Car(4, "Phantom", 150000, 10, 8, 7, 11));
        cars.Add(new Car(5, "Behemoth", 300000, 12, 10, 8, 12));
        cars.Add(new Car(6, "Viper", 500000, 13, 2, 3, 18));
        cars.Add(new Car(7, "Hercules", 750000, 15, 8, 4, 10));
        cars.Add(new Car(8, "Daydream", 1000000, 16, 15, 10, 17));
        cars.Add(new Car(9, "Supremacy", 1500000, 18, 18, 14, 18));
    }

    /// <summary>
    /// A fresh Car carries only the catalogue stats, so its race fields start empty and per-race
    /// changes leave the shared catalogue entry untouched.
    /// </summary>
    public Car CloneCarObject(Car carObj)
    {
        return new Car(carObj.id, carObj.carName, carObj.carPrice, carObj.topSpeed, carObj.nitro, carObj.handling, carObj.brakes);
    }

    /// <summary>
    /// List.Find returns the first match, or null when no car has the id; for example,
    /// GetCarById(10) gives null. Callers such as GAME store these shared entries, not copies.
    /// </summary>
    public Car GetCarById(int id)
    {
        return cars.Find(p => p.id == id);
    }

    /// <summary>
    /// This returns the first avatar with the id, or null when none matches, e.g. id 20.
    /// </summary>
    public UserAvatar GetAvatarById(int id)
    {
        return avatars.Find(p => p.id == id);
    }

}
