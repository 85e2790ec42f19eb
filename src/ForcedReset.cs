using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

[RequireComponent(typeof (GUITexture))]
public class ForcedReset : MonoBehaviour
{
    // Update is called once per frame
    private void Update()
    {
        // if we have forced a reset ...
        if (CrossPlatformInputManager.GetButtonDown("ResetObject"))
        {
			// Reloads whichever scene is at index 0 of the loaded scenes, which may not be the
			// scene holding this object.
			SceneManager.LoadScene (SceneManager.GetSceneAt (0).name);
        }
    }
}
