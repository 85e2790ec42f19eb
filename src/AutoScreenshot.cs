/*
 * Captures the full screen to PNG files on a repeating timer. Start launches a coroutine that
 * waits timeFactor seconds, grabs the finished frame, writes it to a fixed folder under a name
 * built from Time.time, and then starts itself again.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class AutoScreenshot : MonoBehaviour
{
    public float timeFactor = 0.0f;

    void Start() 
    {
        StartCoroutine("takeScreenshot");
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator takeScreenshot()
    {
        // At 2 or below the coroutine ends at once, so nothing is ever captured.
        if (this.timeFactor > 2) {
            yield return new WaitForSeconds(this.timeFactor);
            // ReadPixels needs the frame fully rendered, hence the wait for the end of the frame.
            yield return new WaitForEndOfFrame();


            Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0 ,0);
            texture.Apply();

            yield return 0;

            byte[] bytes = texture.EncodeToPNG();
            Debug.Log("Took Screenshot at /Users/teltator/Desktop/UR/Screenshot" + Time.time + ".png");
            File.WriteAllBytes("/Users/teltator/Desktop/UR/Screenshot" + Time.time + ".png", bytes);
            Destroy(texture);

            StartCoroutine("takeScreenshot");
        }
    }
}
