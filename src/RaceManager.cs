using System.Collections.Generic;
using UnityEngine;

public class RaceManager : MonoBehaviour
{
    public int totalLaps;
    public List<Car> finishedCars = new List<Car>();

    void Start()
    {
        // Levels share tracks, so the laps come from the current level.
        totalLaps = GameData.instance.levels[GAME.instance.user.currentLevelId].totalLaps;
    }

    // Called at every waypoint once a car is done, so each finish is recorded once, in order.
    public void RaceComplete(Car car)
    {
        if (finishedCars.Contains(car))
        {
            return;
        }
        finishedCars.Add(car);
        Debug.Log(car.carName + " finished in place " + finishedCars.Count);

        if (car.carType == Car.UserType.PLAYER)
        {
            GAME.instance.user.coins += GameData.instance.levels[GAME.instance.user.currentLevelId].reward;
            GAME.instance.SaveUser();
            GAME.instance.UnlockLevel(GAME.instance.user.currentLevelId + 1);
        }
    }
}
