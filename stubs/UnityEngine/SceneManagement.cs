// Stand-in for UnityEngine.SceneManagement: scenes are built by the builders the host registers
// with Stubs.Engine.RegisterScene; loads complete at the start of the next frame.
using System.Linq;
using Stubs;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public struct Scene
    {
        internal readonly Engine.SceneData data;

        internal Scene(Engine.SceneData data) { this.data = data; }

        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;

        public GameObject[] GetRootGameObjects() => Engine.RootObjects(data).ToArray();

        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object obj) => obj is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
        public override string ToString() => name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        public static Scene GetSceneByName(string name) => new Scene(Engine.loadedScenes.FirstOrDefault(s => s.name == name));

        public static bool SetActiveScene(Scene scene)
        {
            if (!Engine.loadedScenes.Contains(scene.data)) return false;
            Engine.activeScene = scene.data;
            return true;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(sceneName, mode, 0);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(sceneName, mode, 3);

        public static bool UnloadScene(string sceneName)
        {
            var scene = Engine.loadedScenes.FirstOrDefault(s => s.name == sceneName);
            if (scene == null) return false;
            Engine.Unload(scene);
            return true;
        }
    }
}
