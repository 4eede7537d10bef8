// Stand-in for the engine's player loop: scenes and prefabs from registered builders, the script
// messages in the engine's order, coroutines, deferred Destroy, simulated time with a fixed step,
// key presses, and the game-time scheduler that UniRx hands on to Rx.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Stubs
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        internal sealed class SceneData
        {
            public string name;
            public int buildIndex;
        }

        sealed class Load
        {
            public string name;
            public LoadSceneMode mode;
            public int frames;
            public AsyncOperation operation;
        }

        internal static int frame;
        internal static double time;
        internal static string resourcesDir = "Resources";
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
        internal static SceneData activeScene;
        internal static HistoricalScheduler scheduler = new HistoricalScheduler(DateTimeOffset.UnixEpoch);

        static readonly SceneData dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1 };
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<string, GameObject>> prefabBuilders = new Dictionary<string, Func<string, GameObject>>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Load> loads = new List<Load>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static List<GameObject> pending;
        static SceneData buildScene;

        /// <summary>Errors logged and exceptions thrown by scripts since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>
        /// Unloads everything and starts over: time 0, no scenes, no builders, PlayerPrefs read from
        /// prefsFile (empty when it is null).
        /// </summary>
        public static void Reset(string resources, string prefsFile)
        {
            foreach (var scene in loadedScenes.ToList()) Unload(scene);
            Unload(dontDestroyScene);
            flushDestroyQueue();
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            loads.Clear();
            loadedScenes.Clear();
            sceneNames.Clear();
            sceneBuilders.Clear();
            prefabBuilders.Clear();
            Resources.Clear();
            keysDown.Clear();
            Errors.Clear();
            DG.Tweening.TweenManager.tweens.Clear();
            Maio.Clear();
            AudioController.volumes.Clear();
            activeScene = null;
            frame = 0;
            time = 0;
            scheduler = new HistoricalScheduler(DateTimeOffset.UnixEpoch);
            resourcesDir = resources;
            PlayerPrefs.Open(prefsFile);
        }

        public static void RegisterScene(string name, Action build)
        {
            sceneNames.Add(name);
            sceneBuilders[name] = build;
        }

        /// <summary>
        /// Registers the builder of the prefab at path; a path ending in '/' or '_' serves every
        /// path that starts with it, the longest such prefix winning.
        /// </summary>
        public static void RegisterPrefab(string path, Func<string, GameObject> build) => prefabBuilders[path] = build;

        internal static Func<string, GameObject> FindPrefabBuilder(string path)
        {
            if (prefabBuilders.TryGetValue(path, out var exact)) return exact;
            return prefabBuilders.Where(kv => (kv.Key.EndsWith("/") || kv.Key.EndsWith("_")) && path.StartsWith(kv.Key))
                .OrderByDescending(kv => kv.Key.Length).Select(kv => kv.Value).FirstOrDefault();
        }

        /// <summary>Loads the first scene, then runs the [RuntimeInitializeOnLoadMethod] methods.</summary>
        public static void Start(string firstScene)
        {
            load(new Load { name = firstScene, mode = LoadSceneMode.Single, operation = new AsyncOperation() });
            var stubs = typeof(Engine).Assembly.GetName().Name;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == stubs)))
            foreach (var type in assembly.GetTypes())
            foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)) && !method.ContainsGenericParameters)
                    invoke(null, method, new object[0]);
            }
        }

        /// <summary>The key counts as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        public static void Run(float seconds)
        {
            // Seconds are rounded to whole frames, so Run(1f) steps 1 / 0.02 = 50 frames and
            // Run(0.1f) steps 5.
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>One frame: scene loads, Start, Update, coroutines, tweens, timers, then Destroy.</summary>
        public static void Step()
        {
            frame++;
            // Game time is always frame × 0.02 s, so frame 50 reads 1.0 s. Unity measures real
            // elapsed time, so its frames vary in length.
            time = frame * (double)FrameTime;
            foreach (var l in loads.ToList())
            {
                if (l.frames-- > 0)
                {
                    // A queued load's progress rises 0.3 a frame and stops at 0.9 while it waits,
                    // then jumps to 1 when load runs. Unity reports the real loading progress
                    // instead.
                    l.operation.progress = Math.Min(0.9f, l.operation.progress + 0.3f);
                    continue;
                }
                loads.Remove(l);
                load(l);
            }
            foreach (var mb in behaviours.ToList())
            {
                if (!mb.started && ready(mb))
                {
                    mb.started = true;
                    send(mb, "Start");
                }
            }
            // Only Start and Update are sent each frame. This stub never calls FixedUpdate or
            // LateUpdate, which Unity calls on every enabled script.
            foreach (var mb in behaviours.ToList())
            {
                if (mb.started && ready(mb)) send(mb, "Update");
            }
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                // Every yielded value other than an AsyncOperation, a Coroutine, a WaitForSeconds
                // or an IEnumerator resumes on the next frame (see advance). So WaitForEndOfFrame
                // and WaitForFixedUpdate wait a whole frame here, while Unity resumes them at the
                // end of the same frame and at the next physics step.
                bool due = co.wait is AsyncOperation op ? op.isDone
                    : co.wait is Coroutine inner ? inner.done
                    : co.resumeTime > 0 ? time >= co.resumeTime - 1e-4
                    : frame >= co.resumeFrame;
                if (due) advance(co);
            }
            DG.Tweening.TweenManager.Update(FrameTime);
            Guard(() => scheduler.AdvanceTo(DateTimeOffset.UnixEpoch.AddSeconds(time)));
            flushDestroyQueue();
            keysDown.Clear();
        }

        static bool ready(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.live && mb.gameObject.activeInHierarchy;

        /// <summary>Every live object of the loaded scenes, parents before children.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (var scene in loadedScenes.Append(dontDestroyScene).ToList())
            foreach (var root in RootObjects(scene))
            foreach (var go in walk(root)) yield return go;
        }

        static IEnumerable<GameObject> walk(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
            foreach (var c in walk(child.gameObject)) yield return c;
        }

        internal static IEnumerable<GameObject> RootObjects(SceneData scene) =>
            objects.Where(o => o.live && o.transform.parent == null && o.sceneData == scene).ToList();

        /// <summary>Runs a script callback; what it throws is logged, as the engine does, and play goes on.</summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report((e is TargetInvocationException t ? t.InnerException : e).ToString());
            }
        }

        internal static void Report(string message)
        {
            Errors.Add(message);
            Console.Error.WriteLine("[error] " + message);
        }

        #region objects

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.sceneData = buildScene ?? activeScene;
            if (pending != null) pending.Add(go);
            else go.live = true;
        }

        /// <summary>Runs a builder with messages held back, then wakes what it made.</summary>
        static GameObject build(Func<GameObject> builder, SceneData scene)
        {
            var outerPending = pending;
            var outerScene = buildScene;
            pending = new List<GameObject>();
            buildScene = scene;
            GameObject result;
            List<GameObject> made;
            try
            {
                result = builder();
            }
            finally
            {
                made = pending;
                pending = outerPending;
                buildScene = outerScene;
            }
            if (pending != null)
            {
                pending.AddRange(made);
                return result;
            }
            foreach (var go in made) go.live = true;
            foreach (var go in made)
            {
                if (go.transform.parent == null || !made.Contains(go.transform.parent.gameObject)) activate(go);
            }
            return result;
        }

        internal static Object Instantiate(Object original)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // Unity's Instantiate clones any GameObject or component. This stub throws
            // NotSupportedException unless the original is a prefab with a registered builder. It
            // makes the clone by running that builder again, not by copying the original's current
            // state.
            if (!(original is GameObject prefab) || prefab.prefabBuilder == null)
                throw new NotSupportedException("Only prefabs loaded from Resources can be instantiated.");
            var clone = build(() => prefab.prefabBuilder(prefab.prefabPath), activeScene);
            clone.name = prefab.name + "(Clone)";
            return clone;
        }

        internal static void OnAddComponent(Component component)
        {
            if (!(component is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (mb.gameObject.live) activate(mb.gameObject);
        }

        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            if (!go.live || go.destroyed || wasActive == go.activeInHierarchy) return;
            if (wasActive) deactivate(go);
            else activate(go);
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour mb) || !mb.gameObject.live || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled && !mb.enableCalled)
            {
                mb.enableCalled = true;
                send(mb, "OnEnable");
            }
            else if (!mb.enabled && mb.enableCalled)
            {
                mb.enableCalled = false;
                send(mb, "OnDisable");
            }
        }

        static void activate(GameObject go)
        {
            if (!go.live || !go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    send(mb, "Awake");
                }
                if (mb.enabled && !mb.enableCalled && go.activeInHierarchy)
                {
                    mb.enableCalled = true;
                    send(mb, "OnEnable");
                }
            }
            foreach (var child in go.transform.children.ToList()) activate(child.gameObject);
        }

        // Disables what was active and stops the coroutines of the scripts on it.
        static void deactivate(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    send(mb, "OnDisable");
                }
                foreach (var co in coroutines.Where(c => c.owner == mb)) co.done = true;
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) deactivate(child.gameObject);
            }
        }

        internal static void Destroy(Object obj)
        {
            if ((object)obj != null && !obj.destroyed && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void flushDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj is GameObject go) destroyNow(go);
                else if (obj is Component c && !c.destroyed)
                {
                    if (c is MonoBehaviour mb && mb.enableCalled)
                    {
                        mb.enableCalled = false;
                        send(mb, "OnDisable");
                    }
                    markDestroyed(c);
                    c.gameObject.components.Remove(c);
                }
            }
        }

        static void destroyNow(GameObject go)
        {
            if (go.destroyed) return;
            if (go.live && go.activeInHierarchy) deactivate(go);
            markDestroyed(go);
            go.transform.parentTransform?.children.Remove(go.transform);
            go.transform.parentTransform = null;
        }

        static void markDestroyed(GameObject go)
        {
            foreach (var child in go.transform.children.ToList()) markDestroyed(child.gameObject);
            foreach (var c in go.components.ToList()) markDestroyed(c);
            go.destroyed = true;
            objects.Remove(go);
            foreach (var d in go.disposables.ToList()) d.Dispose();
            go.disposables.Clear();
        }

        static void markDestroyed(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) send(mb, "OnDestroy");
                behaviours.Remove(mb);
                foreach (var co in coroutines.Where(co => co.owner == mb)) co.done = true;
                coroutines.RemoveAll(co => co.done);
            }
            c.destroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.sceneData = dontDestroyScene;
        }

        internal static T[] FindObjectsOfType<T>() where T : Object =>
            AllObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        #endregion

        #region scenes

        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode, int frames)
        {
            var l = new Load { name = name, mode = mode, frames = frames, operation = new AsyncOperation() };
            loads.Add(l);
            return l.operation;
        }

        static void load(Load l)
        {
            l.operation.progress = 1f;
            l.operation.isDone = true;
            if (!sceneBuilders.TryGetValue(l.name, out var builder))
            {
                Report($"Scene '{l.name}' couldn't be loaded because it has not been registered.");
                return;
            }
            if (l.mode == LoadSceneMode.Single)
            {
                foreach (var s in loadedScenes.ToList()) Unload(s);
            }
            var scene = new SceneData { name = l.name, buildIndex = sceneNames.IndexOf(l.name) };
            loadedScenes.Add(scene);
            if (l.mode == LoadSceneMode.Single || activeScene == null) activeScene = scene;
            build(() => { builder(); return null; }, scene);
            foreach (var mb in behaviours.ToList())
            {
                if (ready(mb)) send(mb, "OnLevelWasLoaded", scene.buildIndex);
            }
        }

        internal static void Unload(SceneData scene)
        {
            foreach (var root in RootObjects(scene)) destroyNow(root);
            loadedScenes.Remove(scene);
            if (activeScene == scene) activeScene = loadedScenes.FirstOrDefault();
        }

        #endregion

        #region messages and coroutines

        static MethodInfo find(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out var method)) return method;
            for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            return methods[key] = method;
        }

        static bool send(MonoBehaviour mb, string name, params object[] args)
        {
            var method = find(mb.GetType(), name, args.Length);
            if (method == null) return false;
            var result = invoke(mb, method, args);
            if (result is IEnumerator routine) StartCoroutine(mb, routine);
            return true;
        }

        static object invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException.ToString());
                return null;
            }
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                received |= send(mb, name, value) || send(mb, name);
            }
            if (!received) Report($"SendMessage {name} has no receiver!");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Report($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            advance(co);
            return co;
        }

        // Runs the coroutine to its next yield and records what it waits for.
        static void advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e.ToString());
                    co.stack.Clear();
                    moved = false;
                }
                if (co.done) return;
                if (!moved)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count > 0) continue;
                    co.done = true;
                    coroutines.Remove(co);
                    return;
                }
                co.wait = top.Current;
                co.resumeTime = 0;
                co.resumeFrame = frame + 1;
                if (top.Current is WaitForSeconds w) co.resumeTime = time + w.seconds;
                else if (top.Current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                return;
            }
        }

        #endregion
    }
}
