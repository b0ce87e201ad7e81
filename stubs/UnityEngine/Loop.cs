// Stand-in for the Unity engine: the player loop (one frame: time, input, Start, FixedUpdate, Update, Invoke,
// coroutines, LateUpdate, OnGUI, destruction, end of frame, quit, scene loads) and scene loading.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static partial class Engine
    {
        // ---- scenes ----
        internal class RegisteredScene
        {
            public string name;
            public int buildIndex;
            public Action build;
        }

        internal class SceneInfo
        {
            public int handle;
            public string name;
            public int buildIndex;
            public bool loaded;
        }

        internal class PendingLoad
        {
            public RegisteredScene scene;
            public LoadSceneMode mode;
            public SceneLoadOperation op;
        }

        internal static readonly List<RegisteredScene> s_Registered = new List<RegisteredScene>();
        internal static readonly SortedDictionary<int, SceneInfo> s_Scenes = new SortedDictionary<int, SceneInfo>();
        internal static PendingLoad s_PendingLoad;
        static readonly List<PendingLoad> s_Loads = new List<PendingLoad>();
        static int s_NextSceneHandle = 1;
        static bool s_LoadedOnce;

        internal static RegisteredScene FindRegistered(string name, int index)
        {
            foreach (RegisteredScene r in s_Registered)
                if (name != null ? (r.name == name || "Assets/Scenes/" + r.name + ".unity" == name) : r.buildIndex == index) return r;
            Debug.LogError(name != null
                ? "Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."
                : "Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
            return null;
        }

        internal static void RequestLoad(RegisteredScene scene, LoadSceneMode mode, SceneLoadOperation op)
        {
            if (scene == null) return;
            PendingLoad p = new PendingLoad { scene = scene, mode = mode, op = op };
            s_Loads.Add(p);
            s_PendingLoad = p;
        }

        internal sealed class SceneLoadOperation : AsyncOperation
        {
            readonly RegisteredScene m_Scene;
            readonly LoadSceneMode m_Mode;
            bool m_Requested;

            internal SceneLoadOperation(RegisteredScene scene, LoadSceneMode mode) { m_Scene = scene; m_Mode = mode; }

            protected internal override void Update()
            {
                if (allowSceneActivation && !m_Requested)
                {
                    m_Requested = true;
                    RequestLoad(m_Scene, m_Mode, this);
                }
            }
        }

        internal static void ProcessLoads()
        {
            while (s_Loads.Count > 0)
            {
                PendingLoad p = s_Loads[0];
                s_Loads.RemoveAt(0);
                LoadNow(p.scene, p.mode);
                if (p.op != null) p.op.Complete();
            }
            s_PendingLoad = null;
        }

        internal static void LoadNow(RegisteredScene rs, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in new List<GameObject>(LiveGameObjects()))
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad) go.DestroyNow();
                foreach (SceneInfo old in new List<SceneInfo>(s_Scenes.Values))
                    if (old.loaded) UnloadScene(old.handle);
            }
            SceneInfo info = new SceneInfo { handle = s_NextSceneHandle++, name = rs.name, buildIndex = rs.buildIndex, loaded = true };
            s_Scenes[info.handle] = info;
            int oldActive = s_ActiveSceneHandle;
            s_ActiveSceneHandle = info.handle;
            s_BuildingScene++;
            BeginDefer();
            try
            {
                if (rs.build != null) rs.build();
            }
            catch (Exception e)
            {
                LogException(e);
            }
            finally
            {
                s_BuildingScene--;
                if (mode == LoadSceneMode.Additive && s_Scenes.ContainsKey(oldActive)) s_ActiveSceneHandle = oldActive;
                EndDefer();
            }
            Time.s_LevelLoadTime = Time.s_Time;
            // What Awake destroyed (a second copy of a kept singleton) goes once the scene has loaded: it gets no Start.
            ProcessDestroys();
            // As in Unity, the player's first scene gets no OnLevelWasLoaded (sceneLoaded is raised for it).
            bool first = !s_LoadedOnce;
            s_LoadedOnce = true;
            if (mode == LoadSceneMode.Single && !first)
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                    if (!mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.activeInHierarchy) CallMessage(mb, "OnLevelWasLoaded", rs.buildIndex);
            SceneManager.RaiseSceneLoaded(new Scene(info.handle), mode);
            if (s_ActiveSceneHandle != oldActive) SceneManager.RaiseActiveSceneChanged(new Scene(oldActive), new Scene(s_ActiveSceneHandle));
        }

        internal static void UnloadScene(int handle)
        {
            SceneInfo info;
            if (!s_Scenes.TryGetValue(handle, out info) || !info.loaded) return;
            foreach (GameObject go in new List<GameObject>(LiveGameObjects()))
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad && go.m_SceneHandle == handle) go.DestroyNow();
            info.loaded = false;
            s_Scenes.Remove(handle);
            SceneManager.RaiseSceneUnloaded(new Scene(handle));
        }

        // ---- one frame ----
        internal static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static GameObject s_MouseOver, s_MouseDownOn;

        static readonly string[] s_MouseMessages = { "OnMouseEnter", "OnMouseOver", "OnMouseExit", "OnMouseDown", "OnMouseDrag", "OnMouseUp", "OnMouseUpAsButton" };
        static readonly Dictionary<Type, bool> s_WantsMouse = new Dictionary<Type, bool>();

        // The collider under the mouse, seen from the main camera, when some script listens for OnMouse messages.
        static GameObject PickUnderMouse(Vector3 screenPosition)
        {
            bool wanted = false;
            foreach (MonoBehaviour mb in s_Behaviours)
            {
                bool w;
                Type t = mb.GetType();
                if (!s_WantsMouse.TryGetValue(t, out w)) s_WantsMouse[t] = w = Array.Exists(s_MouseMessages, m => FindMethods(t, m).Length > 0);
                if (w && !mb.m_Destroyed) { wanted = true; break; }
            }
            if (!wanted) return null;
            Camera cam = Camera.main;
            RaycastHit hit;
            if (cam == null || !Physics.Raycast(cam.ScreenPointToRay(screenPosition), out hit)) return null;
            return hit.collider != null ? hit.collider.gameObject : null;
        }

        internal static void RunFrame(float step)
        {
            Time.s_FrameCount++;
            Time.s_UnscaledDeltaTime = step;
            Time.s_UnscaledTime += step;
            // deltaTime is the step times timeScale with no upper bound. Unity caps it at
            // Time.maximumDeltaTime, a third of a second by default. So a step of 1 with a fixed
            // step of 0.02 runs 50 FixedUpdate passes here.
            Time.s_DeltaTime = step * Time.s_TimeScale;
            Time.s_Time += Time.s_DeltaTime;

            // What the driver did between frames (a click, a call as the host makes it) ends with the frame before: the
            // objects it destroyed are gone before this frame's scripts run.
            ProcessDestroys();
            Action a;
            while (s_Posted.TryDequeue(out a))
            {
                try { a(); } catch (Exception e) { LogException(e); }
            }
            Input.BeginFrame();
            AsyncOperation.UpdateAll();
            RunStarts();

            while (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time)
            {
                Time.s_FixedTime += Time.s_FixedDeltaTime;
                Time.s_InFixedStep = true;
                try
                {
                    // Each fixed step runs only FixedUpdate and the coroutines waiting for it.
                    // Unity also steps physics there and sends OnCollision and OnTrigger messages,
                    // which this loop never does.
                    Broadcast("FixedUpdate");
                    Coroutines.RunPhase(Coroutines.Wait.FixedUpdate);
                }
                finally { Time.s_InFixedStep = false; }
            }

            MouseEvents();
            RunStarts();
            Broadcast("Update");
            RunInvokes();
            Coroutines.RunPhase(Coroutines.Wait.NextFrame);
            Broadcast("LateUpdate");

            // OnGUI runs once per frame with a single Repaint or ScrollWheel event. Unity also
            // calls it with a Layout event and once per input event. GUI.Button only answers
            // MouseUp, so it never fires from this event.
            Event.s_Current = new Event { type = Input.s_ScrollDelta != Vector2.zero ? EventType.ScrollWheel : EventType.Repaint, mousePosition = new Vector2(Input.s_MousePosition.x, Screen.height - Input.s_MousePosition.y), delta = -Input.s_ScrollDelta };
            Broadcast("OnGUI");
            Event.s_Current = null;

            ProcessDestroys();
            Coroutines.RunPhase(Coroutines.Wait.EndOfFrame);
            ProcessDestroys();
            ProcessQuit();
            ProcessLoads();
            Compact();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started || !mb.m_Awoken || !mb.m_OnEnableCalled || mb.m_Destroyed) continue;
                mb.m_Started = true;
                CallMessage(mb, "Start");
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_OnEnableCalled && !mb.m_Destroyed) CallPlain(mb, message);
        }

        static void MouseEvents()
        {
            GameObject hit = PickUnderMouse(Input.s_MousePosition);
            if (s_MouseOver != hit)
            {
                if (s_MouseOver != null) SendMessage(s_MouseOver, "OnMouseExit", null, SendMessageOptions.DontRequireReceiver, false);
                s_MouseOver = hit;
                if (hit != null) SendMessage(hit, "OnMouseEnter", null, SendMessageOptions.DontRequireReceiver, false);
            }
            if (hit != null) SendMessage(hit, "OnMouseOver", null, SendMessageOptions.DontRequireReceiver, false);
            if (Input.GetMouseButtonDown(0) && hit != null)
            {
                s_MouseDownOn = hit;
                SendMessage(hit, "OnMouseDown", null, SendMessageOptions.DontRequireReceiver, false);
            }
            else if (Input.GetMouseButton(0) && s_MouseDownOn != null) SendMessage(s_MouseDownOn, "OnMouseDrag", null, SendMessageOptions.DontRequireReceiver, false);
            if (Input.GetMouseButtonUp(0) && s_MouseDownOn != null)
            {
                GameObject down = s_MouseDownOn;
                s_MouseDownOn = null;
                SendMessage(down, "OnMouseUp", null, SendMessageOptions.DontRequireReceiver, false);
                if (down == hit) SendMessage(down, "OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver, false);
            }
        }

        static void ProcessQuit()
        {
            if (!Application.s_QuitRequested) return;
            Application.s_QuitRequested = false;
            Application.s_QuitCancelled = false;
            if (!Application.AskWantsToQuit()) return;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.activeInHierarchy) CallMessage(mb, "OnApplicationQuit");
            if (Application.s_QuitCancelled) { Application.s_QuitCancelled = false; return; }
            Application.RaiseQuitting();
            Application.s_HasQuit = true;
            foreach (GameObject go in new List<GameObject>(LiveGameObjects()))
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) go.DestroyNow();
        }

        internal static void ResetLoop()
        {
            s_Loads.Clear();
            s_PendingLoad = null;
            s_Scenes.Clear();
            s_ActiveSceneHandle = 0;
            s_LoadedOnce = false;
            Action a;
            while (s_Posted.TryDequeue(out a)) { }
            s_MouseOver = s_MouseDownOn = null;
            Event.s_Current = null;
        }
    }
}
