// Plain stand-in for the Unity engine (UnityEngine with its SceneManagement, UI and EventSystems
// parts), so that the game's scripts run on .NET: it keeps the scene's objects, sends their messages
// and runs frames, coroutines and Invokes. No renderer, no physics, no editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        // As in Unity, a destroyed object is equal to null.
        public static bool operator ==(Object a, Object b)
        {
            return a ? ReferenceEquals(a, b) : !b;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal Object Clone()
        {
            return (Object)MemberwiseClone();
        }

        /// <summary>
        /// Takes effect at once, children first, and sends no OnDisable or OnDestroy; Unity
        /// destroys after the current Update loop and sends both.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform)
                {
                    Destroy(child.gameObject);
                }
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
                g.transform.parent = null;
                Engine.objects.Remove(g);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).kept = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        // Copies a GameObject with its children and components; fields of the copied components
        // that point into the original's hierarchy point into the copy.
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy((GameObject)original, map);
            foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object to))
                        {
                            f.SetValue(c, to);
                        }
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            copy.activeSelf = false;
            // instantiateInWorldSpace is ignored: the copy always keeps its local position under
            // the new parent, which Unity does only when that argument is false.
            copy.transform.parent = parent;
            copy.SetActive(((GameObject)original).activeSelf);
            return copy;
        }

        private static GameObject Copy(GameObject g, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(g.name) { tag = g.tag, activeSelf = g.activeSelf };
            copy.transform.localPosition = g.transform.localPosition;
            map[g] = copy;
            map[g.transform] = copy.transform;
            foreach (Component c in g.components)
            {
                // MemberwiseClone copies every field, private ones too, and shares lists and
                // arrays with the original; Unity copies only serialized fields and gives the copy
                // its own collections.
                Component k = (Component)c.Clone();
                if (k is MonoBehaviour m)
                {
                    m.awoken = m.started = false;
                }
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in g.transform)
            {
                Copy(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        public Transform transform;
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool kept, asset;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Deactivating sends nothing here, where Unity sends OnDisable to the object's behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was)
            {
                Engine.Enable(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour m && !asset && activeInHierarchy)
            {
                Engine.Wake(m);
            }
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// A missing method is skipped silently here; Unity's default option logs an error when no
        /// component receives the message.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Send(m, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Send(this, methodName));
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float until;
        internal int frame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        private List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Adds parent offsets only; Unity also applies each parent's rotation and scale.
            get { return parent == null ? localPosition : parent.position + localPosition; }
        }

        public Vector3 forward
        {
            // Always world +Z here; in Unity it turns with the object's rotation.
            get { return new Vector3(0, 0, 1); }
        }

        /// <summary>
        /// Looks only at direct children by exact name; Unity also takes a path such as "a/b".
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(c => c.name == name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity = velocity + force * (1 / mass);
        }
    }

    public class Collider : Component
    {
    }

    public class GUITexture : Component
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The attribute has no effect here; in Unity, AddComponent also adds each required
        /// component.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public enum KeyCode { N }

    public static class Input
    {
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal static HashSet<string> buttonsDown = new HashSet<string>();

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttonsDown.Contains(buttonName);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    // Kept in a plain key/value text file in the working directory, so a profile outlives the process.
    public static class PlayerPrefs
    {
        private const string file = "PlayerPrefs.txt";
        internal static Dictionary<string, string> values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                    {
                        string[] pair = line.Split('\t', 2);
                        values[pair[0]] = pair[1];
                    }
                }
                return values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            // The whole file is rewritten on every set; Unity writes prefs to disk only on Save or
            // when the application quits.
            File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            File.WriteAllText(file, "");
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.resources.TryGetValue(path, out Object asset) ? asset : null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size here, whatever the display; Unity reports the actual screen or window.
        /// </summary>
        public static int width
        {
            get { return 320; }
        }

        public static int height
        {
            get { return 240; }
        }
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        private int width, height;
        private byte[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        // There is no renderer: the screen reads black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Array.Clear(pixels);
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            var stream = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
            return stream.ToArray();
        }
    }

    // The host's side: what the engine does for a scene.
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string loadedScene;
        private static int frameCount;

        public static void AddResource(string path, Object asset)
        {
            foreach (GameObject g in objects.Where(o => IsUnder(o, (GameObject)asset)).ToArray())
            {
                g.asset = true;
                objects.Remove(g);
            }
            resources[path] = asset;
        }

        private static bool IsUnder(GameObject g, GameObject root)
        {
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                if (t.gameObject == root)
                {
                    return true;
                }
            }
            return false;
        }

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void KeyUp(KeyCode key)
        {
            Input.keysUp.Add(key);
        }

        public static void ButtonDown(string buttonName)
        {
            Input.buttonsDown.Add(buttonName);
        }

        // The player skips the next video ad instead of watching it to the end.
        public static void SkipAd()
        {
            Advertisements.Advertisement.skip = true;
        }

        // The device the game runs on; Reset puts it back to this machine.
        public static void RunOn(RuntimePlatform platform)
        {
            Application.platform = platform;
        }

        // A new start of the engine: every object goes, kept ones too, and the saved prefs are read again.
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
            {
                Object.Destroy(g);
            }
            coroutines.Clear();
            invokes.Clear();
            resources.Clear();
            scenes.Clear();
            Time.time = 0;
            AudioListener.pause = false;
            PlayerPrefs.values = null;
            Advertisements.Advertisement.initialized = false;
            Advertisements.Advertisement.skip = false;
            Application.platform = RuntimePlatform.LinuxPlayer;
        }

        /// <summary>
        /// The engine here sends no FixedUpdate or LateUpdate, as Unity's player loop does; each
        /// frame runs Start, Update, resumed coroutines, due Invokes and then end-of-frame
        /// coroutines, in that order.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            frameCount++;
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour m in behaviours.Where(m => !m.started && Alive(m)))
            {
                m.started = true;
                Send(m, "Start");
            }
            foreach (MonoBehaviour m in behaviours.Where(Alive))
            {
                Send(m, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                object current = c.routine.Current;
                // A yielded Coroutine or IEnumerator counts as a plain one-frame wait here; Unity
                // waits for that nested routine to finish.
                if (!(current is WaitForEndOfFrame) && (current is WaitForSeconds ? Time.time >= c.until : frameCount > c.frame))
                {
                    Step(c);
                }
            }
            foreach (var invoke in invokes.Where(i => Time.time >= i.time).ToArray())
            {
                invokes.Remove(invoke);
                if (invoke.owner)
                {
                    Send(invoke.owner, invoke.method);
                }
            }
            foreach (Coroutine c in coroutines.Where(c => c.routine.Current is WaitForEndOfFrame).ToArray())
            {
                Step(c);
            }
            Input.keysUp.Clear();
            Input.buttonsDown.Clear();
        }

        private static bool Alive(MonoBehaviour m)
        {
            return m && m.gameObject.activeInHierarchy;
        }

        internal static void Step(Coroutine c)
        {
            bool more = false;
            if (Alive(c.owner))
            {
                try
                {
                    more = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Log(e);
                }
            }
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            c.frame = frameCount;
            c.until = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static void Enable(GameObject g)
        {
            if (g.asset || !g.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
            {
                Wake(m);
            }
            foreach (Transform child in g.transform)
            {
                Enable(child.gameObject);
            }
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Send(m, "Awake");
            }
            if (m)
            {
                Send(m, "OnEnable");
            }
        }

        // Sends a message found by name, private or not; an exception is printed, as Unity logs it.
        internal static object Send(MonoBehaviour target, string message, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
            }
            catch (Exception e)
            {
                Log(e.InnerException ?? e);
                return null;
            }
        }

        private static void Log(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // Every object not kept by DontDestroyOnLoad goes, then the scene's builder runs.
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject g in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToArray())
            {
                Object.Destroy(g);
            }
            Engine.loadedScene = sceneName;
            // The builder runs at once, inside the caller's frame, while Unity completes a
            // LoadScene on the next frame; a name never passed to AddScene throws
            // KeyNotFoundException here, where Unity logs an error.
            Engine.scenes[sceneName]();
        }

        public static Scene GetSceneAt(int index)
        {
            // The index is ignored and the one loaded scene is returned; Unity picks by index
            // among the loaded scenes.
            return new Scene { name = Engine.loadedScene };
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount;
    }

    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Component
    {
    }

    public class StandaloneInputModule : Component
    {
        public bool forceModuleActive;
    }
}
