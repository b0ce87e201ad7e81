// Stand-in for the Unity engine: UnityEngine.SceneManagement. The scenes' content comes from the builders that the
// player registers (UnityEngine.StandIn.Player.RegisterScene).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    /// <summary>
    /// This stub's Scene offers only handle, name, buildIndex, isLoaded and equality. Unity's Scene
    /// also has members such as IsValid, path and GetRootGameObjects.
    /// </summary>
    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        Engine.SceneInfo Info { get { Engine.SceneInfo i; return Engine.s_Scenes.TryGetValue(m_Handle, out i) ? i : null; } }

        public int handle { get { return m_Handle; } }
        public string name { get { Engine.SceneInfo i = Info; return i != null ? i.name : (m_Handle == -1 ? "DontDestroyOnLoad" : null); } }
        public int buildIndex { get { Engine.SceneInfo i = Info; return i != null ? i.buildIndex : -1; } }
        public bool isLoaded { get { Engine.SceneInfo i = Info; return i != null && i.loaded; } }


        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;


        public static Scene GetActiveScene() { return new Scene(Engine.s_ActiveSceneHandle); }
        public static Scene GetSceneByName(string name)
        {
            foreach (Engine.SceneInfo i in Engine.s_Scenes.Values)
                if (i.loaded && (i.name == name || "Assets/Scenes/" + i.name + ".unity" == name)) return new Scene(i.handle);
            return new Scene(0);
        }

        // As in Unity, the load happens at the end of the current frame.
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestLoad(Engine.FindRegistered(sceneName, -1), mode, null); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Engine.RequestLoad(Engine.FindRegistered(null, sceneBuildIndex), mode, null); }


        static AsyncOperation LoadAsync(Engine.RegisteredScene scene, LoadSceneMode mode)
        {
            if (scene == null) return null;
            Engine.SceneLoadOperation op = new Engine.SceneLoadOperation(scene, mode);
            return op;
        }

        /// <summary>
        /// The scene is unloaded at once and the returned operation is already complete, whereas
        /// Unity's asynchronous unload finishes over later frames.
        /// </summary>
        static AsyncOperation Unload(Scene scene)
        {
            if (!scene.isLoaded) return null;
            Engine.UnloadScene(scene.handle);
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void RaiseSceneLoaded(Scene s, LoadSceneMode mode) { if (sceneLoaded != null) sceneLoaded(s, mode); }
        internal static void RaiseSceneUnloaded(Scene s) { if (sceneUnloaded != null) sceneUnloaded(s); }
        internal static void RaiseActiveSceneChanged(Scene a, Scene b) { if (activeSceneChanged != null) activeSceneChanged(a, b); }
        internal static void ResetEvents()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
