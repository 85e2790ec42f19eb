using System.Collections.Generic;
using UnityEngine;

public class RaceCarScript : MonoBehaviour
{
    public List<Transform> waypoints = new List<Transform>();
    public RaceManager raceManager;
    public Car thisCar;

    private int lastWaypoint = -1;

	void Start ()
	{
		waypoints.Clear();

		// Waypoint order follows the children of "Waypoints Container", whose names must be
		// "Waypoint<index>".
		foreach(Transform child in GameObject.Find("Waypoints Container").transform)
		{
			waypoints.Add(child);
		}
        StartCoroutine("UpdateWaypointDistance");
        raceManager = GameObject.Find("RaceManager").GetComponent<RaceManager>();
    }
    //This coroutine is used to increase the waypoint distance slowly prinicipally to solve the problem
    //when a car rolled over, kept rotation and believed that it was progressing towards the waypoint
    //but in reality was very far away
    System.Collections.IEnumerator UpdateWaypointDistance()
    {
        yield return new WaitForSeconds(0.25f);

        // Re-measures every 0.25 seconds the distance to the waypoint before the current one;
        // waypoint 0 is skipped so the index stays valid.
        if (thisCar.currentWaypoint != 0 && thisCar.currentWaypoint != -1)
        {
            thisCar.distanceToPreviousWaypoint = Vector3.Distance(this.transform.position, waypoints[thisCar.currentWaypoint - 1].position);
        } 
        StartCoroutine("UpdateWaypointDistance");
    }


    //Set next node or increase lap count in case player has lap player

    public void OnTriggerEnter(Collider col)
    {
        if (col.tag == "waypoint")
        {
            if (thisCar != null)
            {
                string str = col.name.Replace("Waypoint", "");
                str.Trim();

                // Throws if a waypoint's name minus "Waypoint" is not an integer.
                int waypointNumber = int.Parse(str);

                // Only the next waypoint in order or the start line counts, so skipped or backward
                // waypoints are ignored.
                if (lastWaypoint + 1 == waypointNumber || waypointNumber == 0)
                {
                    //Handle lap completion
                    if (waypointNumber == 0)
                    {
                        // A lap counts only when every waypoint was passed since the last lap
                        // began.
                        if (thisCar.waypointsInCurrentLap.Count == waypoints.Count)
                        {
                            thisCar.IncreaseLap();
                        }

                    }

                    thisCar.AddWaypointForLap(waypointNumber);

                    //Handle race completion 
                    if (thisCar.currentLap + 1 > raceManager.totalLaps)
                    {
                        raceManager.RaceComplete(thisCar);
                    }

                    lastWaypoint = waypointNumber;
                }
            }
        }
    }

}
