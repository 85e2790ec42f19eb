// Replacement for the two Realistic Car Controller classes that the garage uses: the car
// controller holds its chassis object, and the chassis is a marker. Nothing drives.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public GameObject chassis;
}

public class RCC_Chassis : MonoBehaviour
{
}
