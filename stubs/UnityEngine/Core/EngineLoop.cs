// Stand-in for the Unity player's loop. Not a Unity type: the host and the tests step it with a fixed
// step (never the wall clock), declare the build list and register what each scene holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static List<GameObject> gameObjects = new List<GameObject>();
        static List<Component> components = new List<Component>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, Action> sceneContent = new Dictionary<string, Action>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;
        internal static int building;
        internal static List<string> buildList = new List<string>();
        internal static int pendingScene = -1;
        internal static AsyncOperation pendingAsync;

        /// <summary>Exceptions the game's code threw inside the loop (logged, as Unity does, and kept here).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested { get; internal set; }

        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToList()) go.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            gameObjects.Clear(); components.Clear(); coroutines.Clear(); destroyQueue.Clear();
            sceneContent.Clear(); buildList.Clear(); Exceptions.Clear();
            pendingScene = -1; pendingAsync = null; building = 0; fixedAccumulator = 0f; QuitRequested = false;
            SceneManager.ResetStandIn();
            Time.ResetStandIn();
            PlayerPrefs.ResetStandIn();
            Input.ResetStandIn();
            Screen.ResetStandIn();
        }

        public static void DeclareScenes(params string[] names) { buildList.Clear(); buildList.AddRange(names); }
        public static void RegisterScene(string sceneName, Action build) { sceneContent[sceneName] = build; }
        public static bool HasSceneContent(string sceneName) { return sceneContent.ContainsKey(sceneName); }

        /// <summary>Loads the first scene of the build list, as the player does at start.</summary>
        public static void Start() { SwitchScene(0); }

        /// <summary>Builds objects as a scene holds them: Awake and OnEnable run once all are built and set.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            RefreshAll();
        }

        /// <summary>Keeps a GameObject as an asset (a prefab): outside the scene, only for Instantiate.</summary>
        public static GameObject MarkAsPrefab(GameObject go)
        {
            go.isPrefab = true;
            Refresh(go);
            return go;
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / Time.fixedDeltaTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void Step()
        {
            float dt = Time.fixedDeltaTime;
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour mb in Behaviours())
                if (mb.enabledState && !mb.started && !mb.destroyed) { mb.started = true; CallMessage(mb, "Start", null); }

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= dt - 1e-6f)
            {
                fixedAccumulator -= dt;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = dt;
                EachStarted("FixedUpdate");
                Physics.Simulate(dt);
                Time.deltaTime = frameDelta;
            }

            EachStarted("Update");
            RunInvokes();
            RunCoroutines(false);
            EachStarted("LateUpdate");
            foreach (Component c in components.ToArray())
                if (c.enabledState && !c.destroyed && !(c is MonoBehaviour)) Guard(c.EngineUpdate);
            RunCoroutines(true);

            foreach (var entry in destroyQueue.ToList())
                if (entry.Value <= Time.time) { destroyQueue.Remove(entry); DestroyNow(entry.Key); }

            if (pendingAsync != null)
            {
                pendingAsync.progressField = 0.9f;
                if (pendingAsync.allowSceneActivation) { var op = pendingAsync; pendingAsync = null; SwitchScene(op.sceneIndex); op.progressField = 1f; }
            }
            if (pendingScene >= 0) { int index = pendingScene; pendingScene = -1; SwitchScene(index); }
        }

        // ---- registry
        internal static void Register(GameObject go) { gameObjects.Add(go); }
        internal static void RegisterComponent(Component c) { components.Add(c); }
        internal static IEnumerable<GameObject> LiveGameObjects() { return gameObjects.Where(g => !g.destroyed).ToList(); }
        static IEnumerable<MonoBehaviour> Behaviours() { return components.OfType<MonoBehaviour>().ToList(); }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return LiveGameObjects().Where(g => includeInactive || g.activeInHierarchy).Cast<Object>().ToList();
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c) && (includeInactive || c.gameObject.activeInHierarchy)).Cast<Object>().ToList();
        }

        // ---- activation: Awake, OnEnable, OnDisable as GameObjects and Behaviours turn on and off
        internal static void RefreshAll()
        {
            foreach (GameObject go in LiveGameObjects()) if (go.transform.parent == null) Refresh(go);
        }

        internal static void Refresh(GameObject root, bool children = true)
        {
            if (building > 0 || root.destroyed) return;
            foreach (Component c in root.components.ToArray())
            {
                if (c.destroyed) continue;
                if (!c.awoken && root.activeInHierarchy)
                {
                    c.awoken = true;
                    if (c is MonoBehaviour) CallMessage(c, "Awake", null); else Guard(c.EngineAwake);
                }
                bool on = !c.destroyed && root.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
                if (on == c.enabledState) continue;
                c.enabledState = on;
                if (c is MonoBehaviour mb)
                {
                    CallMessage(mb, on ? "OnEnable" : "OnDisable", null);
                    if (!root.activeInHierarchy) mb.StopAllCoroutines();
                }
                else Guard(on ? (Action)c.EngineEnable : c.EngineDisable);
            }
            if (children)
                foreach (Transform child in root.transform.children.ToArray()) Refresh(child.gameObject);
        }

        // ---- destruction
        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.activeSelfField = false;
                Refresh(go);
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                gameObjects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here; Unity also leaves it in place
                // but logs an error telling the caller to destroy the GameObject instead.
                if (c is Transform) return;
                if (c is Behaviour b && b.enabledField) { b.enabledField = false; Refresh(c.gameObject, false); }
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.invokes.Clear(); if (mb.awoken) CallMessage(mb, "OnDestroy", null); }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- messages by name, private ones included, as Unity finds them
        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = found;
        }

        internal static object InvokeMethod(object target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static bool CallMessage(object target, string name, object arg)
        {
            if (FindMethod(target.GetType(), name) == null) return false;
            object result = InvokeMethod(target, name, arg);
            if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            return true;
        }

        static void EachStarted(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enabledState && !mb.destroyed) CallMessage(mb, message, null);
        }

        static void Guard(Action action)
        {
            try { action(); } catch (Exception e) { Report(e); }
        }

        static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- Invoke and InvokeRepeating
        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in Behaviours())
                foreach (InvokeEntry entry in mb.invokes.ToArray())
                {
                    if (mb.destroyed || entry.time > Time.time || !mb.invokes.Contains(entry)) continue;
                    if (entry.repeatRate > 0f) entry.time += entry.repeatRate; else mb.invokes.Remove(entry);
                    // When no method of that name is found, CallMessage returns false and nothing
                    // is logged, unlike Unity, which logs an error that the invoked method
                    // couldn't be called.
                    CallMessage(mb, entry.methodName, null);
                }
        }

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; break; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = top.Current;
                co.resumeFrame = Time.frameCount + 1;
                co.resumeTime = top.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
                break;
            }
            if (co.done) { coroutines.Remove(co); co.owner.coroutines.Remove(co); }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) { coroutines.Remove(co); continue; }
                object w = co.wait;
                if ((w is WaitForEndOfFrame) != endOfFrame) continue;
                // Only a WaitForSeconds adds a time check, so any other yielded value resumes on
                // the next frame, including a Coroutine or an AsyncOperation. Unity instead waits
                // for that coroutine to finish or that operation to be done.
                bool ready = endOfFrame || Time.frameCount >= co.resumeFrame;
                if (w is WaitForSeconds) ready &= Time.time >= co.resumeTime;
                if (ready) Advance(co);
            }
        }

        // ---- scenes
        internal static void SwitchScene(int index)
        {
            foreach (GameObject go in LiveGameObjects())
                if (go.transform.parent == null && !go.dontDestroyOnLoad && !go.isPrefab) DestroyNow(go);
            string sceneName = index >= 0 && index < buildList.Count ? buildList[index] : "";
            SceneManager.activeScene = new Scene(index, sceneName);
            if (sceneContent.TryGetValue(sceneName, out Action build)) Build(build);
            SceneManager.RaiseSceneLoaded();
        }
    }
}
