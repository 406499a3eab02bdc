// Stand-in for Unity's scene loading (SceneManager, Scene, AsyncOperation) and Resources.
// Scenes are not written: loading one by name destroys what did not survive (DontDestroyOnLoad) and
// makes the name active; whoever plays the loader's part fills it through SceneManager.sceneLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public event Action<AsyncOperation> completed;

        internal string sceneName;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Stand-in hook: puts an asset where Unity's Resources folder would hold it.</summary>
        public static void Register(string path, Object asset) => assets[path] = asset;

        internal static void Clear() => assets.Clear();

        public static Object Load(string path) => assets.TryGetValue(path, out Object o) && o ? o : null;

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// Unity also has LoadSceneMode.Additive; here only Single exists, and every load replaces
        /// the scene.
        /// </summary>
        Single
    }

    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name => sceneName;

        public static bool operator ==(Scene a, Scene b) => a.sceneName == b.sceneName;
        public static bool operator !=(Scene a, Scene b) => a.sceneName != b.sceneName;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => sceneName?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        private static string activeScene = "Scene";
        private static string pendingScene;
        private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void ResetTo(string name)
        {
            activeScene = name;
            pendingScene = null;
            operations.Clear();
            sceneLoaded = null;
        }

        public static Scene GetActiveScene() => new Scene(activeScene);

        // As in Unity, the scene changes at the end of the frame.
        public static void LoadScene(string sceneName) => pendingScene = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            operations.Add(op);
            return op;
        }

        // Called by the frame driver at the end of every frame.
        internal static void Tick()
        {
            foreach (AsyncOperation op in operations.ToArray())
            {
                // Progress climbs by 0.3 each frame and is capped at 0.9. A load started in one
                // frame therefore completes on the third end-of-frame tick (0.3, 0.6, 0.9), or
                // later if allowSceneActivation is false. In Unity the timing follows the actual
                // loading work.
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    operations.Remove(op);
                    Load(op.sceneName);
                    op.Complete();
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        private static void Load(string name)
        {
            PlayerLoop.DestroySceneObjects();
            activeScene = name;
            Time.timeSinceLevelLoad = 0;
            Debug.Log("Scene loaded: " + name);
            sceneLoaded?.Invoke(new Scene(name), LoadSceneMode.Single);
        }
    }
}
