/*
 * Builds the garage showroom. Start loads each catalogue car's prefab from Resources by id, keeps
 * only its chassis under carsParent named by that id, and discards the rest. Cars are shown or
 * hidden by moving them rather than deactivating them: hidden ones sit far off at 700,700,700 and
 * the shown one near the origin. ShowCurrentCar and ShowCarById hide the previous car and return
 * the chosen one, which the caller then moves into view with SetActiveTrue.
 */
using UnityEngine;
using UnityEngine.UI;

public class GI_Garage : MonoBehaviour
{
    public GameObject carsParent;
    public Car myCar;
    public GameObject currentCarObject;
    public GameObject unusedCamera;
    public GameObject cameraMoving3D;
    public GameObject cameraStill3D;

  
    void Start()
    {
        foreach (Car car in GameData.instance.cars)
        {
            // The Resources path is the car id, e.g. car 3 loads Cars/3.
            GameObject carPrefab = Instantiate(Resources.Load("Cars/" + car.id), carsParent.transform,false) as GameObject;

            GameObject chassis = carPrefab.GetComponent<RCC_CarControllerV3>().chassis;
            chassis.transform.parent = carsParent.transform;
            chassis.transform.localPosition = new Vector3(0, 0.5f, 0);
            // Naming the chassis by id, e.g. "3(Clone)" becoming "3", is what lets the Find calls
            // below locate it.
            chassis.name = carPrefab.name.Replace("(Clone)", "");
            Destroy(chassis.GetComponent<RCC_Chassis>());
            chassis.SetActive(true);
            SetActiveFalse(chassis);
            Destroy(carPrefab);
        }

        currentCarObject = ShowCurrentCar();
        SetActiveTrue(currentCarObject);
        // The placeholder camera is switched off one second after the showroom is built.
        Invoke("SetCameraToUsed", 1f);
        
    }

    void SetCameraToUsed()
    {
        unusedCamera.SetActive(false);
    }

    // shows car during game play 
    public GameObject ShowCurrentCar()
    {
        if (currentCarObject != null)
        {
            SetActiveFalse(currentCarObject);
        }
        if (GAME.instance != null)
        {
            myCar = GameData.instance.GetCarById(GAME.instance.user.currentCarId);

            // Null comes back when GAME is missing or no chassis carries the current car's id.
            if (carsParent.transform.Find(myCar.id.ToString()) != null)
            {
                GameObject carObj = carsParent.transform.Find(myCar.id.ToString()).gameObject;
                currentCarObject = carObj;
                return carObj;
            }
            else return null;


        }
        else return null;
    }

    public GameObject ShowCarById(int id)
    {
        if (currentCarObject != null)
        {
            SetActiveFalse(currentCarObject);
        }

        myCar = GameData.instance.GetCarById(id);
        // This requires a chassis named with this id under carsParent.
        GameObject carObject = carsParent.transform.Find(myCar.id.ToString()).gameObject;
        currentCarObject = carObject;
        return carObject;
    }

    //method to hide the car from camera  
    public void SetActiveFalse(GameObject g)
    {
        if (g != null)
        {
            g.transform.localPosition = new Vector3(700f, 700f, 700f);
        }

    }

    //Method to show the car default = 0
    public void SetActiveTrue(GameObject g)
    {
        if (g != null)
        {
            g.transform.localPosition = new Vector3(0, 0.25f, 0);
        }

    }
}
