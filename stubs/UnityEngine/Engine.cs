// Stand-in for the Unity engine: the driver (frame loop, messages, coroutines, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;

namespace UnityEngine
{
    /// <summary>The stand-in's driver, used by the player and by tests.</summary>
    public static class Engine
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Object>> s_Destroys = new List<KeyValuePair<float, Object>>();
        static readonly List<KeyValuePair<AsyncOperation, Action<AsyncOperation>>> s_Completions = new List<KeyValuePair<AsyncOperation, Action<AsyncOperation>>>();
        static readonly Queue<Action> s_Posted = new Queue<Action>();
        static readonly Queue<Action> s_Logs = new Queue<Action>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static int s_MainThread = Thread.CurrentThread.ManagedThreadId;
        static int s_BuildingAsset;
        static GameObject s_AssetRoot;
        static bool s_FocusSent, s_InLogHandler;
        static double s_LastReal = -1;
        static string s_Home;
        static volatile int s_Generation;
        [ThreadStatic] static int t_Generation;   // generation + 1 of the Reset a worker thread was started under; 0 = unmarked

        // ================= public driver =================

        /// <summary>Runs one frame: posted work and queued logs, input, Start, Update, coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void RunFrame()
        {
            s_MainThread = Thread.CurrentThread.ManagedThreadId;
            double now = Time.RealSeconds;
            // The frame time is held between 1/60 s and 1/3 s, and the first frame takes 1/60 s.
            // Unity caps deltaTime at Time.maximumDeltaTime but sets no floor, so a 5 ms frame
            // reads 0.005 there and about 0.0167 here.
            float dt = s_LastReal < 0 ? 1f / 60f : Mathf.Clamp((float)(now - s_LastReal), 1f / 60f, 1f / 3f);
            s_LastReal = now;
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;

            DrainQueues();
            Input.NextFrame();

            // Each frame sends only Start, Update and LateUpdate. Unlike Unity, this stub never
            // sends FixedUpdate, OnGUI or any rendering callback.
            foreach (Component c in ActiveComponents())
                if (!c.m_Started && Enabled(c)) { c.m_Started = true; Send(c, "Start"); }
            if (!s_FocusSent) { s_FocusSent = true; SetFocus(true); }
            foreach (Component c in ActiveComponents())
                if (c.m_Started && Enabled(c)) Send(c, "Update");
            StepCoroutines(false);
            foreach (Component c in ActiveComponents())
                if (c.m_Started && Enabled(c)) Send(c, "LateUpdate");
            StepCoroutines(true);

            KeyValuePair<float, Object>[] due = s_Destroys.Where(d => d.Key <= Time.time).ToArray();
            s_Destroys.RemoveAll(d => d.Key <= Time.time);
            foreach (KeyValuePair<float, Object> d in due) DestroyNow(d.Value);
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

        /// <summary>Runs frames until done() is true (checked before each frame) or maxFrames ran; real time passes (at least 2 ms a frame).</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 600)
        {
            for (int i = 0; ; i++)
            {
                if (done()) return true;
                if (i >= maxFrames) return false;
                RunFrame();
                Thread.Sleep(2);
            }
        }

        /// <summary>Runs frames at Application.targetFrameRate (60 when unset) until Application.Quit() completes, then destroys the scene.</summary>
        public static void Run()
        {
            while (!Application.s_HasQuit)
            {
                double start = Time.RealSeconds;
                RunFrame();
                if (Application.s_HasQuit) break;
                int fps = Application.targetFrameRate <= 0 ? 60 : Application.targetFrameRate;
                double wait = 1.0 / fps - (Time.RealSeconds - start);
                if (wait > 0) Thread.Sleep((int)(wait * 1000));
            }
            DestroyScene();
        }

        /// <summary>True once Application.Quit() completed (no wantsToQuit handler refused).</summary>
        public static bool HasQuit { get { return Application.s_HasQuit; } }

        /// <summary>Destroys every object, clears input, pending destroys, coroutines, queues and event handlers of Application; resets Time, Screen and quit state.</summary>
        public static void Reset()
        {
            s_MainThread = Thread.CurrentThread.ManagedThreadId;
            s_Generation++;
            Application.ResetState();
            DestroyScene();
            if (s_AssetRoot != null) DestroyGameObject(s_AssetRoot);
            s_AssetRoot = null;
            s_Objects.Clear();
            Resources.ClearCache();
            s_Coroutines.Clear();
            s_Destroys.Clear();
            s_Completions.Clear();
            lock (s_Posted) s_Posted.Clear();
            lock (s_Logs) s_Logs.Clear();
            Input.Clear();
            Screen.ResetState();
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            s_LastReal = -1;
            s_FocusSent = false;
            s_BuildingAsset = 0;
            PlayerPrefs.Reload();
        }

        /// <summary>Queues work for the main thread; it runs at the start of the next frame. Callable from any thread.</summary>
        // Work and logs from a worker thread started before the last Reset (see RunAsWorker) are dropped.
        public static void Post(Action a) { if (!Stale) lock (s_Posted) s_Posted.Enqueue(a); }

        /// <summary>Wraps a worker thread's body (stand-in threads only): what it posts or logs after a later Reset is dropped, as the scene it served is gone.</summary>
        public static ThreadStart RunAsWorker(Action body)
        {
            int born = s_Generation + 1;
            return () => { t_Generation = born; body(); };
        }

        static bool Stale { get { return t_Generation != 0 && t_Generation != s_Generation + 1; } }

        /// <summary>Root folder of Application.persistentDataPath and dataPath (default: $STANDIN_HOME or ~/launcher-standin).</summary>
        public static void SetHome(string dir)
        {
            s_Home = dir;
            PlayerPrefs.Reload();
        }

        /// <summary>Sends OnApplicationFocus(focused) to every active behaviour (the first frame sends true).</summary>
        public static void SetFocus(bool focused)
        {
            s_FocusSent = true;
            foreach (Component c in ActiveComponents()) Send(c, "OnApplicationFocus", focused);
        }

        // ================= paths, threads, logs =================

        internal static string HomeDir(string relative)
        {
            string root = s_Home ?? Environment.GetEnvironmentVariable("STANDIN_HOME");
            if (string.IsNullOrEmpty(root))
                root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "launcher-standin");
            string p = System.IO.Path.Combine(root, relative);
            System.IO.Directory.CreateDirectory(p);
            return p;
        }

        static bool IsMainThread { get { return Thread.CurrentThread.ManagedThreadId == s_MainThread; } }

        internal static void Log(LogType type, string message, string stackTrace)
        {
            string label = type == LogType.Log ? "Log" : type.ToString();
            Console.WriteLine("[" + label + "] " + message + (type == LogType.Exception && stackTrace.Length > 0 ? "\n" + stackTrace : ""));
            Action deliver = () =>
            {
                s_InLogHandler = true;
                try { Application.RaiseLog(message, stackTrace, type); }
                catch (Exception e) { Console.WriteLine("[Exception] in logMessageReceived handler: " + e); }
                finally { s_InLogHandler = false; }
            };
            if (IsMainThread && !s_InLogHandler) deliver();
            else if (!Stale) lock (s_Logs) s_Logs.Enqueue(deliver);
        }

        static void DrainQueues()
        {
            Action[] logs, posted;
            lock (s_Logs) { logs = s_Logs.ToArray(); s_Logs.Clear(); }
            foreach (Action a in logs) a();
            lock (s_Posted) { posted = s_Posted.ToArray(); s_Posted.Clear(); }
            foreach (Action a in posted)
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            foreach (KeyValuePair<AsyncOperation, Action<AsyncOperation>> kv in s_Completions.ToArray())
            {
                if (!kv.Key.isDone) continue;
                s_Completions.Remove(kv);
                try { kv.Value(kv.Key); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void WhenDone(AsyncOperation op, Action<AsyncOperation> a)
        {
            if (a != null) s_Completions.Add(new KeyValuePair<AsyncOperation, Action<AsyncOperation>>(op, a));
        }

        // ================= objects and hierarchy =================

        internal static void AttachTransform(GameObject go, Transform t)
        {
            t.m_GameObject = go;
            go.m_Transform = t;
            go.m_Components.Insert(0, t);
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
            if (s_BuildingAsset > 0) Link(go.m_Transform, AssetRoot.m_Transform);
        }

        static void Link(Transform child, Transform parent)
        {
            child.m_Parent = parent;
            parent.m_Children.Add(child);
        }

        // Hidden inactive root of prefab templates: nothing under it wakes or is found.
        internal static GameObject AssetRoot
        {
            get
            {
                if (s_AssetRoot == null) { s_AssetRoot = new GameObject("__PrefabAssets", new Transform()); s_AssetRoot.m_ActiveSelf = false; }
                return s_AssetRoot;
            }
        }

        internal static GameObject BuildAsset(Func<GameObject> builder)
        {
            GameObject go;
            s_BuildingAsset++;
            try { go = builder(); }
            finally { s_BuildingAsset--; }
            if (go != null && go.transform.root != AssetRoot.transform) go.transform.SetParent(AssetRoot.transform, false);
            return go;
        }

        internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToArray(); }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> r = new List<GameObject>();
            Stack<Transform> s = new Stack<Transform>();
            s.Push(root.m_Transform);
            while (s.Count > 0)
            {
                Transform t = s.Pop();
                if (t.m_Destroyed && t != root.m_Transform) continue;
                r.Add(t.m_GameObject);
                for (int i = t.m_Children.Count - 1; i >= 0; i--) s.Push(t.m_Children[i]);
            }
            return r;
        }

        // Active in its own hierarchy; a prefab template counts as active, as prefab assets do in Unity.
        internal static bool ActiveForSearch(GameObject go)
        {
            for (Transform t = go.m_Transform; t != null; t = t.m_Parent)
            {
                if (s_AssetRoot != null && t.m_GameObject == s_AssetRoot) return true;
                if (!t.m_GameObject.m_ActiveSelf) return false;
            }
            return !go.m_Destroyed;
        }

        internal static Transform TransformOf(Object o)
        {
            GameObject g = o as GameObject;
            if (g != null) return g.transform;
            Component c = o as Component;
            return c != null ? c.transform : null;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            List<Object> r = new List<Object>();
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) r.Add(go);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
            }
            return r;
        }

        static List<Component> ActiveComponents()
        {
            List<Component> r = new List<Component>();
            foreach (GameObject go in s_Objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components) if (!c.m_Destroyed && !(c is Transform)) r.Add(c);
            return r;
        }

        static bool Enabled(Component c)
        {
            if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) return false;
            Behaviour b = c as Behaviour;
            return b == null || b.m_Enabled;
        }

        // Applies a change that may alter activeInHierarchy under root, then wakes or disables what changed.
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            List<GameObject> nodes = Subtree(root);
            bool[] before = nodes.Select(n => n.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < nodes.Count; i++)
            {
                GameObject n = nodes[i];
                bool now = n.activeInHierarchy;
                if (now && !before[i])
                {
                    foreach (Component c in n.m_Components.ToArray())
                    {
                        if (!n.activeInHierarchy) break;
                        if (!c.m_Destroyed) AwakeAndEnable(c);
                    }
                }
                else if (!now && before[i] && !n.m_Destroyed) Deactivate(n);
            }
        }

        static void AwakeAndEnable(Component c)
        {
            if (c is Transform) return;
            if (!c.m_Awoken) { c.m_Awoken = true; Send(c, "Awake"); }
            Behaviour b = c as Behaviour;
            if (b != null && b.m_Enabled && !b.m_EnableCalled && !c.m_Destroyed && c.m_GameObject.activeInHierarchy)
            {
                b.m_EnableCalled = true;
                Send(c, "OnEnable");
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) Disable(c);
            foreach (Coroutine co in s_Coroutines) if (co.m_Owner.m_GameObject == go) co.m_Done = true;
        }

        static void Disable(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || !b.m_EnableCalled) return;
            b.m_EnableCalled = false;
            Send(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_Destroyed || b.m_GameObject == null || !b.m_GameObject.activeInHierarchy || !b.m_Awoken) return;
            if (b.m_Enabled) AwakeAndEnable(b);
            else Disable(b);
        }

        internal static void DimensionsChanged(RectTransform rt)
        {
            GameObject go = rt.m_GameObject;
            if (go == null || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c.m_Awoken && !c.m_Destroyed) Send(c, "OnRectTransformDimensionsChange");
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.m_Destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            if (type == typeof(Transform)) return go.m_Transform;
            if (type == typeof(RectTransform))
            {
                if (!(go.m_Transform is RectTransform)) ReplaceTransform(go);
                return go.m_Transform;
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: '" + type.Name + "' is not a component type that can be added");
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req);
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException; }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            FillSerializedDefaults(c);
            if (go.activeInHierarchy) AwakeAndEnable(c);
            return c;
        }

        static void ReplaceTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform();
            rt.CopyLocalFrom(old);
            rt.m_GameObject = go;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (Transform ch in old.m_Children) { ch.m_Parent = rt; rt.m_Children.Add(ch); }
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            rt.localPosition = old.m_LocalPosition;
            old.m_Destroyed = true;
        }

        // ================= messages =================

        static MethodInfo FindMessage(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_Messages.TryGetValue(type, out byName)) s_Messages[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (byName.TryGetValue(name, out found)) return found;
            int args = name == "OnApplicationFocus" ? 1 : 0;
            for (Type t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
                found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethod);
            byName[name] = found;
            return found;
        }

        static void Send(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMessage(c.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, arg == null ? null : new[] { arg });
                // Any message method that returns an IEnumerator runs as a coroutine here, Update
                // and LateUpdate included. Unity accepts this for Start but reports an error for
                // Update, LateUpdate and FixedUpdate.
                IEnumerator e = r as IEnumerator;
                MonoBehaviour mb = c as MonoBehaviour;
                if (e != null && mb != null) StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void BroadcastQuit()
        {
            foreach (Component c in ActiveComponents()) if (c.m_Awoken) Send(c, "OnApplicationQuit");
        }

        // ================= coroutines =================

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in s_Coroutines) if (c.m_Owner == owner && which(c)) c.m_Done = true;
        }

        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.m_Done = true; return; }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) c.m_Done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction)) { c.m_Stack.Push((IEnumerator)y); continue; }
                c.m_Wait = y;
                c.m_YieldFrame = Time.frameCount;
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null) c.m_ResumeAt = Time.time + ws.m_Seconds;
                return;
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
                bool ready;
                try { ready = Ready(c, endOfFrame); }
                catch (Exception e) { Debug.LogException(e); c.m_Done = true; continue; }
                if (ready) Step(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= c.m_YieldFrame) return false;
            if (w is WaitForSeconds) return Time.time >= c.m_ResumeAt;
            if (w is Coroutine) return ((Coroutine)w).m_Done;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }

        // ================= destroy =================

        internal static void QueueDestroy(Object obj, float t)
        {
            s_Destroys.Add(new KeyValuePair<float, Object>(Time.time + Math.Max(0f, t), obj));
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject) DestroyGameObject((GameObject)o);
            else if (o is Transform) Debug.LogError("Destroying the transform component of a GameObject is not allowed.");
            else if (o is Component)
            {
                Component c = (Component)o;
                Disable(c);
                if (c.m_Awoken) Send(c, "OnDestroy");
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                foreach (Coroutine co in s_Coroutines) if (co.m_Owner == c) co.m_Done = true;
            }
            else o.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            List<GameObject> nodes = Subtree(go);
            foreach (GameObject n in nodes) foreach (Component c in n.m_Components.ToArray()) Disable(c);
            foreach (GameObject n in nodes)
                foreach (Component c in n.m_Components.ToArray())
                    if (c.m_Awoken && !c.m_Destroyed) Send(c, "OnDestroy");
            foreach (GameObject n in nodes)
            {
                foreach (Component c in n.m_Components) c.m_Destroyed = true;
                n.m_Destroyed = true;
            }
            Transform p = go.m_Transform.m_Parent;
            if (p != null) p.m_Children.Remove(go.m_Transform);
            s_Objects.RemoveAll(g => g.m_Destroyed);
            foreach (Coroutine co in s_Coroutines) if (co.m_Owner.m_Destroyed) co.m_Done = true;
        }

        static void DestroyScene()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyGameObject(go);
        }

        // ================= Instantiate =================

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                Object copy = original.ShallowClone();
                Dictionary<object, object> map = new Dictionary<object, object>(RefEq.Instance);
                map[original] = copy;
                // Every instance field is copied, serialized or not, deeply for the types Map
                // copies. Unity clones a ScriptableObject through its serializer, so its
                // non-serialized fields keep their constructor values.
                for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Declared)) f.SetValue(copy, Map(f.GetValue(copy), map));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> m;
            GameObject result = CopyTree(go ?? comp.m_GameObject, parent, worldPositionStays, out m);
            return go != null ? (Object)result : (Object)m[comp];
        }

        static GameObject CopyTree(GameObject src, Transform parent, bool worldPositionStays, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(RefEq.Instance);
            List<GameObject> nodes = Subtree(src);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            foreach (GameObject s in nodes)
            {
                Transform t = s.m_Transform is RectTransform ? new RectTransform() : new Transform();
                GameObject n = new GameObject(s.name, t) { tag = s.tag, layer = s.layer };
                n.m_ActiveSelf = s.m_ActiveSelf;
                if (s != src) Link(t, (Transform)map[s.m_Transform.m_Parent]);
                t.CopyLocalFrom(s.m_Transform);
                map[s] = n;
                map[s.m_Transform] = t;
                foreach (Component c in s.m_Components)
                {
                    if (c is Transform || c.m_Destroyed) continue;
                    Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    nc.m_GameObject = n;
                    n.m_Components.Add(nc);
                    map[c] = nc;
                    pairs.Add(new KeyValuePair<Component, Component>(c, nc));
                }
            }
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                CopyFields(p.Key, p.Value, map);
                Behaviour b = p.Key as Behaviour;
                if (b != null) ((Behaviour)p.Value).m_Enabled = b.m_Enabled;
                FillSerializedDefaults(p.Value);
            }
            GameObject root = (GameObject)map[src];
            root.name = src.name + "(Clone)";
            bool active = root.m_ActiveSelf;
            root.m_ActiveSelf = false;
            foreach (GameObject s in nodes) s_Objects.Add((GameObject)map[s]);
            if (parent == null && s_BuildingAsset > 0) parent = AssetRoot.m_Transform;
            if (parent != null) Link(root.m_Transform, parent);
            // Only the world position is carried over, and rotation keeps the source's local
            // value. Unity's Instantiate with no parent, or with worldPositionStays true, also
            // keeps the source's world rotation.
            if (parent == null || worldPositionStays) root.m_Transform.position = src.m_Transform.position;
            if (active) ChangeHierarchy(root, () => root.m_ActiveSelf = true);
            return root;
        }

        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        // Engine (stand-in) types copy every field; the project's types copy their serialized fields, as Unity does.
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    // A public Dictionary<,> field passes IsSerialized, so Map deep-copies it
                    // here. Unity's serializer skips dictionaries, so in Unity the clone keeps
                    // whatever its constructor set.
                    if (!engine && (!IsSerialized(f) || typeof(Delegate).IsAssignableFrom(f.FieldType))) continue;
                    f.SetValue(dst, Map(f.GetValue(src), map));
                }
            }
        }

        // Null serialized strings, lists and arrays become empty, as Unity's serializer leaves them.
        static void FillSerializedDefaults(Component c)
        {
            for (Type t = c.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (!IsSerialized(f) || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    // A null field whose type is a project [Serializable] class stays null here.
                    // Unity's serializer gives such a field a new instance.
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            object m;
            if (map.TryGetValue(v, out m)) return m;
            if (v is Object) return v;
            Delegate d = v as Delegate;
            if (d != null)
            {
                Delegate r = null;
                foreach (Delegate x in d.GetInvocationList())
                {
                    object target = x.Target, nt = target;
                    if (target != null && (map.ContainsKey(target) || target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)))
                        nt = Map(target, map);
                    r = Delegate.Combine(r, nt == target ? x : Delegate.CreateDelegate(x.GetType(), nt, x.Method));
                }
                map[v] = r;
                return r;
            }
            Array a = v as Array;
            if (a != null)
            {
                Array na = (Array)a.Clone();
                map[v] = na;
                if (a.Rank == 1) for (int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in (IList)v) nl.Add(Map(e, map));
                return nl;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in (IDictionary)v) nd[e.Key] = Map(e.Value, map);
                return nd;
            }
            if (!DeepCopied(t)) return v;
            object n = FormatterServices.GetUninitializedObject(t);
            map[v] = n;
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(Declared)) f.SetValue(n, Map(f.GetValue(v), map));
            return n;
        }

        // Copied by value: the stand-in's own helper objects (e.g. UnityEvent), closures, and the project's [Serializable] classes.
        static bool DeepCopied(Type t)
        {
            if (typeof(IDisposable).IsAssignableFrom(t) || typeof(YieldInstruction).IsAssignableFrom(t) || typeof(IEnumerator).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(CompilerGeneratedAttribute), false)) return true;
            string asm = t.Assembly.GetName().Name;
            return t.IsSerializable && asm != "mscorlib" && asm != "netstandard" && !asm.StartsWith("System") && !asm.StartsWith("Microsoft") && !asm.StartsWith("Mono.");
        }

        sealed class RefEq : IEqualityComparer<object>
        {
            public static readonly RefEq Instance = new RefEq();
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }
    }
}
