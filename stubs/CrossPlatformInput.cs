// Replacement for Unity Standard Assets' CrossPlatformInput: a virtual button is the engine's button.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButtonDown(string name)
        {
            return UnityEngine.Input.GetButtonDown(name);
        }
    }
}
