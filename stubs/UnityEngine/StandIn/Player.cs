// Stand-in for the Unity engine: the host's side of the player loop, an API of the stand-in only (no Unity type).
//
// UnityEngine.StandIn.Player - what the start (player/) and the tests call:
//   RegisterScene(name, buildIndex, build)   a scene: its builder creates the scene's objects (they are scene objects)
//   LoadScene(name) / LoadScene(buildIndex)  load now: destroy what is not DontDestroyOnLoad, build, Awake/OnEnable,
//                                            OnLevelWasLoaded(index), sceneLoaded
//   RunFrame() / RunFrames(n) / RunUntil(condition, maxFrames) / RunUntilQuit(maxFrames)
//                                            frames of FrameStep seconds (default 1/30); RealTime paces them by the clock
//   Reset()                                  everything back to the start (objects, time, input, scenes loaded, logs)
//   Post(action)                             run on the main thread at the next frame (thread safe)
//   Driver: SetMousePosition, SetMouseButton, SetKey, PressKey, Click, SetAxis, SetTouches, Scroll,
//           PointerOverUI (EventSystem.IsPointerOverGameObject answers it), DebugBuild
//   Checks: HasQuit, Exceptions (thrown by scripts and logged), Logs, OpenedUrls
// UnityEngine.StandIn.Blanks - blank assets for scene objects (Texture2D, Sprite, Material...): Create.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Player
    {
        internal static readonly List<Exception> s_Exceptions = new List<Exception>();
        internal static readonly List<string> s_OpenedUrls = new List<string>();
        static readonly List<KeyValuePair<LogType, string>> s_Logs = new List<KeyValuePair<LogType, string>>();
        static readonly Stopwatch s_Clock = new Stopwatch();

        public static float FrameStep = 1f / 30f;
        public static bool RealTime;
        public static bool DebugBuild;
        public static bool EchoLog = true;
        public static bool PointerOverUI;

        public static event Action Resetting;

        // ---- scenes ----
        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            Engine.s_Registered.RemoveAll(r => r.name == name || r.buildIndex == buildIndex);
            Engine.s_Registered.Add(new Engine.RegisteredScene { name = name, buildIndex = buildIndex, build = build });
            Engine.s_Registered.Sort((a, b) => a.buildIndex.CompareTo(b.buildIndex));
        }
        public static void LoadScene(string name) { Load(Engine.FindRegistered(name, -1)); }
        public static void LoadScene(int buildIndex) { Load(Engine.FindRegistered(null, buildIndex)); }
        static void Load(Engine.RegisteredScene scene)
        {
            if (scene == null) throw new ArgumentException("no such scene registered");
            Engine.LoadNow(scene, LoadSceneMode.Single);
        }
        // The resource at a path that the code loads without naming a type (Resources.Load(path)): its type.
        public static void DeclareResource(string path, Type type) { Resources.s_Declared[path] = type; }

        // ---- frames ----
        public static void RunFrame()
        {
            if (RealTime)
            {
                if (!s_Clock.IsRunning) s_Clock.Start();
                double due = (Time.frameCount + 1) * (double)FrameStep * 1000.0;
                double wait = due - s_Clock.Elapsed.TotalMilliseconds;
                if (wait > 0) Thread.Sleep((int)wait);
            }
            Engine.RunFrame(FrameStep);
        }
        public static void RunFrames(int n) { for (int i = 0; i < n && !HasQuit; i++) RunFrame(); }
        // Runs frames until the condition holds (checked before each frame); false when maxFrames ran out first.
        public static bool RunUntil(Func<bool> condition, int maxFrames = 1000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                if (HasQuit) return false;
                RunFrame();
            }
            return condition();
        }
        public static bool RunUntilQuit(int maxFrames = int.MaxValue)
        {
            for (int i = 0; i < maxFrames && !HasQuit; i++) RunFrame();
            return HasQuit;
        }
        public static bool HasQuit { get { return Application.s_HasQuit; } }
        public static void Post(Action action) { Engine.s_Posted.Enqueue(action); }

        // ---- driver ----
        public static void SetMousePosition(Vector2 position) { Input.s_NextMousePosition = new Vector3(position.x, position.y, 0f); }
        public static void SetMouseButton(int button, bool down) { Input.SetKey(KeyCode.Mouse0 + button, down); }
        public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
        // Down at the next frame, up at the one after.
        public static void PressKey(KeyCode key) { Input.SetKey(key, true); Input.SetKey(key, false); }
        public static void Click(Vector2 position, int button = 0) { SetMousePosition(position); PressKey(KeyCode.Mouse0 + button); }
        public static void SetAxis(string name, float value) { Input.s_Axes[name] = value; }
        // The touches of the next frame; after it, began touches turn stationary and ended ones go.
        public static void SetTouches(params Touch[] touches) { Input.s_NextTouches = touches ?? new Touch[0]; }
        public static void Scroll(float delta) { Input.s_NextScrollDelta = new Vector2(0f, delta); }

        // ---- checks ----
        public static IList<Exception> Exceptions { get { return s_Exceptions; } }
        public static IList<string> OpenedUrls { get { return s_OpenedUrls; } }
        public static IList<KeyValuePair<LogType, string>> Logs { get { lock (s_Logs) return s_Logs.ToArray(); } }
        internal static void AddLog(LogType type, string message)
        {
            lock (s_Logs)
            {
                if (s_Logs.Count >= 5000) s_Logs.RemoveRange(0, 1000);
                s_Logs.Add(new KeyValuePair<LogType, string>(type, message));
            }
        }

        public static void Reset()
        {
            if (Resetting != null) Resetting();
            Engine.ResetEngine();
            Engine.ResetLoop();
            AsyncOperation.ClearAll();
            SceneManager.ResetEvents();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            Screen.s_Width = 1920;
            Screen.s_Height = 1080;
            PointerOverUI = false;
            DebugBuild = false;
            s_Clock.Reset();
            s_Exceptions.Clear();
            s_OpenedUrls.Clear();
            lock (s_Logs) s_Logs.Clear();
        }
    }

    // Blank assets for what a scene or prefab held (Texture2D, Sprite, Material, Mesh...): the type's parameterless
    // constructor (private ones too). Abstract types get their first concrete engine type by name.
    public static class Blanks
    {
        public static Object Create(Type type, string name)
        {
            Type t = Engine.SceneFill.Concrete(type);
            if (t == null) return null;
            Object o = null;
            if (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)) return null;
            try { o = (Object)Activator.CreateInstance(t, true); }
            catch (Exception) { return null; }
            if ((object)o != null) o.name = name;
            return o;
        }
    }
}
