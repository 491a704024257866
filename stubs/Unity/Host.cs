// Stand-in for the Unity engine's player loop, scenes, input, time and resources. Host is the
// host side that the engine itself would be: it runs frames, presses keys and resets the scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> destroys = new List<Object>();
        internal static List<Action> nextFrame = new List<Action>();
        internal static Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
        internal static int frameCount;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The name of the scene loaded last.</summary>
        public static string scene = "";

        /// <summary>One frame: Start, FixedUpdate, Update, tweens, coroutines, OnGUI, then the deferred destroys.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = Time.fixedDeltaTime;
            Time.time += Time.fixedDeltaTime;
            Action[] due = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action action in due) action();

            Component[] behaviours = roots.ToArray().SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>()).ToArray();
            foreach (Component b in behaviours)
                if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (string name in new[] { "FixedUpdate", "Update" })
                foreach (Component b in behaviours) if (b.live) Call(b, name);
            LeanTween.update();
            foreach (Component b in behaviours)
                foreach (Coroutine c in b.routines.ToArray())
                    if (b.live && b.routines.Contains(c) && Ready(c) && !Step(c)) b.routines.Remove(c);
            foreach (Component b in behaviours) if (b.live) Call(b, "OnGUI");
            ApplyDestroys();
        }

        public static void Press(KeyCode key) => held[key] = frameCount + 1;
        public static void Release(KeyCode key) => held.Remove(key);

        /// <summary>Clears the scene, kept objects too, for a fresh start.</summary>
        public static void Reset()
        {
            destroys.AddRange(roots);
            ApplyDestroys();
            nextFrame.Clear();
            held.Clear();
        }

        /// <summary>A new object kept outside the scene: no lifecycle calls, not found by Find*, copied
        /// into the scene by Instantiate.</summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name) { prefab = true };
            roots.Remove(prefab);
            return prefab;
        }

        internal static void LoadScene(string name)
        {
            scene = name;
            destroys.AddRange(roots.Where(root => !root.kept));
        }

        internal static void Refresh(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) Wake(c);
            foreach (Transform child in g.transform.children.ToArray()) Refresh(child.gameObject);
        }

        /// <summary>Awake, then OnEnable, when the component becomes active in the hierarchy; OnDisable
        /// when it stops being so, which also stops its coroutines.</summary>
        internal static void Wake(Component c)
        {
            bool active = !c.destroyed && c.gameObject.activeInHierarchy;
            if (active && !c.live)
            {
                if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
                if (c.live || c.destroyed || !c.gameObject.activeInHierarchy) return;
                c.live = true;
                Call(c, "OnEnable");
            }
            else if (!active && c.live)
            {
                c.live = false;
                c.routines.Clear();
                Call(c, "OnDisable");
            }
        }

        static void ApplyDestroys()
        {
            Object[] due = destroys.ToArray();
            destroys.Clear();
            foreach (Object o in due) Kill(o);
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
                foreach (Component c in g.components.ToArray()) Kill(c);
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform); else roots.Remove(g);
            }
            else if (o is Component c)
            {
                if (c.live) { c.live = false; c.routines.Clear(); Call(c, "OnDisable"); }
                if (c.awoken) Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        /// <summary>Lifecycle methods are found by name on the most derived type; an exception is
        /// printed and the frame goes on.</summary>
        static void Call(Component c, string name)
        {
            if (!methods.TryGetValue((c.GetType(), name), out MethodInfo method))
            {
                for (Type t = c.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(c.GetType(), name)] = method;
            }
            try { method?.Invoke(c, null); }
            catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
        }

        static bool Ready(Coroutine c) => c.frame < frameCount && c.routine.Current switch
        {
            WaitForSeconds _ => Time.time >= c.until,
            AsyncOperation operation => operation.isDone,
            _ => true,
        };

        /// <summary>Runs a coroutine to its next yield; false once it has ended or thrown.</summary>
        internal static bool Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
            c.frame = frameCount;
            if (c.routine.Current is WaitForSeconds wait) c.until = Time.time + wait.seconds;
            return true;
        }
    }

    public static class Time
    {
        public static float time, deltaTime;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        /// <summary>Set by the host.</summary>
        public static Vector2 mouseScrollDelta;

        public static bool GetKey(KeyCode key) => Host.held.ContainsKey(key);

        public static bool GetKey(string name) =>
            GetKey(name == "return" ? KeyCode.Return : name == "enter" ? KeyCode.KeypadEnter : Enum.Parse<KeyCode>(name, true));

        /// <summary>Only in the frame of the press.</summary>
        public static bool GetKeyDown(KeyCode key) => Host.held.TryGetValue(key, out int frame) && frame == Host.frameCount;
    }

    public enum KeyCode { Return, Escape, KeypadEnter, UpArrow, DownArrow, RightArrow, LeftArrow }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>A TextAsset from Resources/&lt;path&gt;.json beside the build; a GameObject is a
        /// prefab holding the game's MonoBehaviour of that name (project prefabs are not written).</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } as T : null;
            }
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(path)).FirstOrDefault(t => t != null && t.IsSubclassOf(typeof(MonoBehaviour)));
            if (type == null) return null;
            GameObject prefab = Host.Prefab(path);
            prefab.AddComponent(type);
            return prefab as T;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are not written: loading one clears every root object not kept by DontDestroyOnLoad.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);

        /// <summary>The load happens on the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            Host.nextFrame.Add(() => { Host.LoadScene(sceneName); operation.isDone = true; });
            return operation;
        }
    }
}
