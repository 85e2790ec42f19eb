/*
 * Creates an EventSystem with a standalone input module in Awake when the scene has none, so the
 * UI can receive input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemChecker : MonoBehaviour
{
    private void Awake()
    {
        if (!FindObjectOfType<EventSystem>())
        {
            GameObject eventObj = new GameObject("EventSystem");
            eventObj.AddComponent<EventSystem>();
            var input = eventObj.AddComponent<StandaloneInputModule>();
            input.forceModuleActive = true;
        }
    }
}
