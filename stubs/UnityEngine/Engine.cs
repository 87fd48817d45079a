// The host's side of the Unity stand-in (not Unity API): the scene builders, the frame loop that calls the
// behaviours' messages, coroutines and Invoke, and the user's input. The example and the tests drive it.
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;

        // What the scene of each build index holds, made as Unity's inspector would have wired it.
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static int SceneIndex { get; private set; } = -1;
        public static bool QuitRequested { get; internal set; }
        public static IReadOnlyList<string> GuiLines => guiLines;

        internal record Invocation(MonoBehaviour owner, string method, float due, int frame);

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<string> guiLines = new List<string>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        internal static string pressing;
        static string pressed;
        static GameObject hovered;
        static bool building;
        internal static int frame;
        internal static float levelLoadTime;
        internal static int? pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Frame()
        {
            frame++;
            keysDown = keysPressed;
            keysPressed = new HashSet<KeyCode>();
            foreach (Behaviour b in Behaviours())
            {
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            PhotonNetwork.Dispatch();
            foreach (Behaviour b in Behaviours())
                if (Live(b) && b.started) Call(b, "Update");
            foreach (Coroutine c in routines.ToList())
            {
                if (c.done || c.frame >= frame || Time.time < c.due) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else c.Step();
            }
            routines.RemoveAll(c => c.done);
            foreach (Invocation i in invokes.ToList())
            {
                if (i.frame >= frame || Time.time < i.due || !invokes.Remove(i)) continue;
                if (!i.owner.destroyed) Call(i.owner, i.method);
            }
            guiLines.Clear();
            pressing = pressed;
            pressed = null;
            // OnGUI runs once a frame here, while Unity calls it several times a frame, once for
            // each GUI event such as layout and repaint.
            foreach (Behaviour b in Behaviours())
                if (Live(b)) Call(b, "OnGUI");
            pressing = null;
            doomed.ToList().ForEach(g => g.Kill());
            doomed.Clear();
            if (pendingScene is int index)
            {
                pendingScene = null;
                Load(index);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / Step); i++) Frame();
        }

        // Every root object not kept by DontDestroyOnLoad goes; the builder makes the new scene, whose objects
        // then wake; sceneLoaded follows, and Start comes in the next frame.
        static void Load(int index)
        {
            objects.Where(g => g.transform.parent == null && !g.kept).ToList().ForEach(g => g.Kill());
            building = true;
            if (Scenes.TryGetValue(index, out Action build)) build();
            building = false;
            SceneIndex = index;
            levelLoadTime = Time.time;
            objects.Where(g => g.transform.parent == null).ToList().ForEach(Wake);
            SceneManager.Loaded(index);
        }

        public static void Click(GameObject target)
        {
            var data = new PointerEventData();
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        public static void Hover(GameObject target)
        {
            var data = new PointerEventData();
            if (hovered != null) Send<IPointerExitHandler>(hovered, h => h.OnPointerExit(data));
            hovered = target;
            Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
        }

        public static void Drag(GameObject target, Vector3 to)
        {
            var data = new PointerEventData();
            Send<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
            // The drag sends no pointer down or up, and all three of its events arrive in one
            // call, while Unity spreads a drag over frames.
            Input.mousePosition = to;
            Send<IDragHandler>(target, h => h.OnDrag(data));
            Send<IEndDragHandler>(target, h => h.OnEndDrag(data));
        }

        // Down for the next frame.
        public static void Press(KeyCode key) => keysPressed.Add(key);

        // The IMGUI button of this text reports the press in the next frame.
        public static void PressButton(string text) => pressed = text;

        public static void Reset()
        {
            objects.ToList().ForEach(g => g.Kill());
            doomed.Clear();
            routines.Clear();
            invokes.Clear();
            guiLines.Clear();
            keysDown.Clear();
            keysPressed.Clear();
            pressed = null;
            hovered = null;
            frame = 0;
            levelLoadTime = 0;
            pendingScene = null;
            SceneIndex = -1;
            QuitRequested = false;
            Input.mousePosition = Vector3.zero;
            Input.multiTouchEnabled = true;
            GUI.skin = new GUISkin();
        }

        // The event goes to the nearest object, from the target up, that has an enabled handler for it.
        static void Send<T>(GameObject target, Action<T> handle) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                List<T> handlers = t.gameObject.components.Where(c => c is not Behaviour b || b.enabled).OfType<T>().ToList();
                if (handlers.Count == 0) continue;
                handlers.ForEach(handle);
                return;
            }
        }

        static List<Behaviour> Behaviours() => objects.SelectMany(g => g.components).OfType<Behaviour>().ToList();

        static bool Live(Behaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

        internal static void Wake(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            go.components.OfType<Behaviour>().ToList().ForEach(Wake);
            foreach (Transform child in go.transform) Wake(child.gameObject);
        }

        internal static void Wake(Behaviour b)
        {
            if (building) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (Live(b) && !b.live)
            {
                b.live = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Sleep(GameObject go)
        {
            go.components.OfType<Behaviour>().Where(b => b.live).ToList().ForEach(Disable);
            foreach (Transform child in go.transform) Sleep(child.gameObject);
        }

        internal static void Disable(Behaviour b)
        {
            b.live = false;
            Call(b, "OnDisable");
        }

        // Calls the parameterless method of that name, whatever its access, as Unity sends its messages.
        internal static void Call(object target, string name)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, name)] = method;
            }
            // An exception thrown by a message leaves this call and stops the rest of the frame,
            // while Unity logs it and goes on with the other scripts.
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
