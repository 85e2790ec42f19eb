/*
 * Publishes the most recently awoken UIManager as instance and returns panel objects indexed by
 * PANELNAME.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public enum PANELNAME { PANEL_TOP };

    // Indexed by PANELNAME.
    public GameObject[] panels;

    public static UIManager instance;

    void Awake()
    {
        instance = this;
    }

    public GameObject GetPanel(PANELNAME panelName)
    {
        return panels[(int)panelName];
    }
}
