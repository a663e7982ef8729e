// A stand-in for the Unity engine: the frame loop, scenes and prefabs, and what the host uses to drive them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public double resumeAt;
            public int frame;
        }

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static string pendingScene;
        static bool building;
        static int frame;
        internal static double time;
        internal static KeyCode? keyDown;

        // The Android "buy" calls, in order: "buy 4" and so on.
        public static readonly List<string> androidCalls = new List<string>();

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // A prefab stays out of the scene: Resources.Load and Instantiate copy it.
        public static void AddPrefab(string name, GameObject prefab)
        {
            prefabs[name] = prefab;
            Leave(prefab, go => go.prefab = true);
        }

        /// <summary>
        /// An unknown name throws KeyNotFoundException in this stub, while Unity's Resources.Load
        /// returns null.
        /// </summary>
        internal static GameObject Load(string name) => prefabs[name];

        internal static void LoadScene(string name)
        {
            pendingScene = name;
        }

        // Escape and other keys are down for the next frame only.
        public static void Press(KeyCode key)
        {
            keyDown = key;
        }

        // Back to a new start: no objects, no prefs, no calls, time running.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
            }
            Sweep();
            destroys.Clear();
            touching.Clear();
            PlayerPrefs.prefs.Clear();
            androidCalls.Clear();
            pendingScene = null;
            keyDown = null;
            Time.timeScale = 1;
        }

        // One frame of the given seconds: scene load, Start, FixedUpdate, physics, Update, coroutines, destroys.
        public static void Frame(float seconds = 0.02f)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject go in objects)
                {
                    go.destroyed |= !Root(go).kept;
                }
                Sweep();
                building = true;
                scenes[name]();
                building = false;
                foreach (GameObject go in objects.ToArray())
                {
                    Awaken(go);
                }
            }
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start", null);
                }
            }
            // No fixed steps while time stands still, as in Unity.
            if (Time.deltaTime > 0)
            {
                // This stub runs exactly one FixedUpdate and one physics step per frame, whatever
                // the frame's length. Unity runs as many fixed steps as fit the elapsed time,
                // which can be none or several.
                SendAll("FixedUpdate");
                Physics.Step(touching);
            }
            SendAll("Update");
            foreach (Routine r in routines.ToArray())
            {
                if (!r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                }
                else if (r.frame < frame && time >= r.resumeAt)
                {
                    routines.Remove(r);
                    Step(r);
                }
            }
            foreach ((Object obj, double at) d in destroys.ToArray())
            {
                if (time >= d.at)
                {
                    destroys.Remove(d);
                    Leave((GameObject)d.obj, go => go.destroyed = true);
                    ((GameObject)d.obj).transform.parent = null;
                }
            }
            Sweep();
            keyDown = null;
        }

        static GameObject Root(GameObject go) => go.transform.parent == null ? go : Root(go.transform.parent.gameObject);

        static bool Runs(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        static void SendAll(string message)
        {
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started && Runs(b))
                {
                    Send(b, message, null);
                }
            }
        }

        // Messages reach private methods by name, as Unity's do.
        internal static void Send(MonoBehaviour b, string message, object argument)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(type, message)] = method;
            }
            // An exception thrown by a message escapes here and ends the frame. Unity logs the
            // exception and goes on with the other scripts.
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, argument == null ? null : new[] { argument }, null);
        }

        // The message to every enabled script of a taking-part object.
        internal static void Send(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && Runs(b))
                {
                    Send(b, message, argument);
                }
            }
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                Awaken(c.gameObject);
            }
        }

        // Awake once, when the object first takes part (not while a scene is being built).
        internal static void Awaken(GameObject go)
        {
            if (building || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake", null);
                }
            }
            foreach (Transform child in go.transform)
            {
                Awaken(child.gameObject);
            }
        }

        internal static void Step(Routine r)
        {
            if (!r.routine.MoveNext())
            {
                return;
            }
            r.frame = frame;
            r.resumeAt = time + (r.routine.Current is WaitForSeconds w ? w.seconds : 0);
            routines.Add(r);
        }

        static void Leave(GameObject go, Action<GameObject> mark)
        {
            mark(go);
            foreach (Transform child in go.transform)
            {
                Leave(child.gameObject, mark);
            }
        }

        static void Sweep()
        {
            objects.RemoveAll(go => go.destroyed || go.prefab);
            behaviours.RemoveAll(b => b.gameObject.destroyed || b.gameObject.prefab);
            routines.RemoveAll(r => r.owner.gameObject.destroyed);
        }

        internal static GameObject Copy(GameObject original)
        {
            return Copy(original, original.transform.position, original.transform.rotation);
        }

        internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
        {
            bool wasBuilding = building;
            building = true;
            GameObject copy = CopyTree(original, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            building = wasBuilding;
            Awaken(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name);
            if (original.transform is RectTransform)
            {
                copy.AddComponent<RectTransform>();
            }
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.active = original.active;
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.parent = parent;
            foreach (Component c in original.components)
            {
                if (!(c is Transform))
                {
                    Component k = (Component)c.Clone();
                    k.gameObject = copy;
                    if (k is MonoBehaviour b)
                    {
                        b.awoken = false;
                        b.started = false;
                    }
                    copy.components.Add(k);
                    Register(k);
                }
            }
            foreach (Transform child in original.transform)
            {
                CopyTree(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    public static class Time
    {
        // The frame's seconds times timeScale.
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key) => Engine.keyDown == key;
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.Load(path);
    }

    // In memory: a missing key gives 0, 0f or "".
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key) => prefs.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key) => prefs.TryGetValue(key, out object v) && v is float f ? f : 0f;
        public static string GetString(string key) => prefs.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
    }

    public static class Debug
    {
        // There is no renderer: nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    // The game's ad and billing side: each call is recorded, and it answers unpaid (nothing, no reward called back).
    public class AndroidJavaObject
    {
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Engine.androidCalls.Add(methodName + " " + string.Join(" ", args));
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// The class name is ignored here; Unity looks the Java class up.
        /// </summary>
        public AndroidJavaClass(string className)
        {
        }

        /// <summary>
        /// The field name is ignored and a fresh object is returned. Unity reads the named static
        /// field from Java.
        /// </summary>
        public FieldType GetStatic<FieldType>(string fieldName) where FieldType : AndroidJavaObject, new() => new FieldType();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the next frame.
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}
