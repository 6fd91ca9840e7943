// Stand-in for UnityEngine.SceneManagement.SceneManager: scenes are built by code the host registers under their names.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pending;

        // The host's registry of scenes: build makes the scene's objects, as the scene file would.
        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;

        // As in Unity, the scene changes after the frame's destroys: at the end of this frame, or before the next one starts.
        public static void LoadScene(string sceneName) => pending = sceneName;

        // Destroys every root object not kept with DontDestroyOnLoad, then builds the scene asked for.
        internal static void LoadPending()
        {
            string sceneName = pending;
            pending = null;
            if (sceneName == null) return;
            if (!scenes.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError($"Scene '{sceneName}' is not registered");
                return;
            }
            foreach (GameObject g in EngineLoop.objects.ToArray())
            {
                if (g.transform.parentTransform == null && !g.keepOnLoad) EngineLoop.DestroyNow(g);
            }
            EngineLoop.objects.RemoveAll(g => g.destroyed);
            EngineLoop.Load(build);
        }
    }
}
