/*
 * Writes the user's coin count into coinsText at Start and whenever UpdateUserDetails runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TopBar : MonoBehaviour
{
    public Text coinsText;

    void Start()
    {
        UpdateUserDetails();
    }

    public void UpdateUserDetails()
    {
        coinsText.text = GAME.instance.user.coins.ToString();
    }
}
