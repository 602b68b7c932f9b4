// Stand-in for the Unity engine's player loop. `Engine` is this stand-in's own entry, not Unity's API: the host and the
// tests move time only through Engine.Frame/Run. It keeps the scene's objects, runs the life cycle (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines and Invoke, destroys at the end of the frame,
// switches scenes, and makes blank placeholders for the scene objects, prefabs and references that no file here creates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The data folder (Application.persistentDataPath and dataPath); STELLARFOX_DATA names it, else ./data.</summary>
        public static string DataPath = Environment.GetEnvironmentVariable("STELLARFOX_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
        /// <summary>The folder that Resources.Load reads text assets from (src/Resources, copied beside the build).</summary>
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>The build list, in the order the code implies (LoadSceneAsync(1) is the level select).</summary>
        public static readonly List<string> BuildScenes = new List<string> {
            "PreLoad", "LevelSelect", "Prologue", "Main", "Loading", "GameScene", "MapEditor", "StoryScene",
            "FoxRoom", "Credit", "ADScene", "ShopUI", "MapEditorLevel" };
        public static string ActiveScene = "PreLoad";
        public static int FrameCount;
        /// <summary>Every line logged (Debug.Log…, scene changes, exceptions thrown by scripts).</summary>
        public static readonly List<string> LogLines = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static event Action<string> Logged;
        public static event Action<string> SceneLoaded;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<string> goneNames = new HashSet<string>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(Object obj, float at)> delayedDestroys = new List<(Object, float)>();
        static string pendingScene; static bool pendingAdditive;
        static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        static LoopPhase phase = LoopPhase.Update;

        /// <summary>Clears the world for a fresh start (tests): objects, coroutines, time, log; PlayerPrefs re-read from the data folder.</summary>
        public static void Reset(string dataPath = null)
        {
            if (dataPath != null) DataPath = dataPath;
            Directory.CreateDirectory(DataPath);
            objects.Clear(); goneNames.Clear(); coroutines.Clear(); invokes.Clear(); startQueue.Clear();
            destroyQueue.Clear(); delayedDestroys.Clear(); pendingOps.Clear(); pendingScene = null; later.Clear();
            LogLines.Clear(); Exceptions.Clear();
            ActiveScene = BuildScenes[0]; FrameCount = 0;
            Time.Reset(); Input.Reset(); Resources.Reset(); PlayerPrefs.Reload();
        }

        /// <summary>One frame of the player loop, dt seconds of real time.</summary>
        public static void Frame(float dt = 1f / 60f)
        {
            FrameCount++;
            Time.Advance(dt);
            RunStarts();
            phase = LoopPhase.Fixed;
            // FixedUpdate runs exactly once per frame whatever dt is; Unity runs it once for each
            // whole fixed step in the elapsed time, which can be none or several.
            ForEach("FixedUpdate");
            Resume(LoopPhase.Fixed);
            phase = LoopPhase.Update;
            ForEach("Update");
            Resume(LoopPhase.Update);
            RunInvokes();
            RunLater();
            ForEach("LateUpdate");
            GUI.Labels.Clear();
            ForEach("OnGUI");
            phase = LoopPhase.EndOfFrame;
            Resume(LoopPhase.EndOfFrame);
            phase = LoopPhase.Update;
            foreach (var d in delayedDestroys.Where(d => d.at <= Time.time).ToList()) { delayedDestroys.Remove(d); DestroyNow(d.obj); }
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            Input.EndFrame();
            if (pendingScene != null) SwitchScene();
        }
        public static void Run(int frames, float dt = 1f / 60f) { for (int i = 0; i < frames; i++) Frame(dt); }
        public static void RunSeconds(float seconds, float dt = 1f / 60f) { float end = Time.unscaledTime + seconds; while (Time.unscaledTime < end - 1e-4f) Frame(dt); }
        /// <summary>Runs frames until the condition holds; false if it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 6000, float dt = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++) { if (done()) return true; Frame(dt); }
            return done();
        }
        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);
        /// <summary>The game is closed (by itself, or the device): OnApplicationQuit to every script.</summary>
        public static void Quit() => Broadcast("OnApplicationQuit", null);

        internal static void Write(string line)
        {
            LogLines.Add(line);
            Logged?.Invoke(line);
        }

        // ---- objects ----
        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(o => !o.destroyed).ToList();
        public static IEnumerable<GameObject> All => SceneObjects();

        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var parts = name.TrimStart('/').Split('/');
            foreach (var go in objects.ToList())
            {
                if (go.destroyed || go.name != parts[0]) continue;
                if (name.StartsWith("/") && go.transform.parent != null) continue;
                var t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.children.FirstOrDefault(c => !c.gameObject.destroyed && c.gameObject.name == parts[i]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            // a scene object that no code created: a blank placeholder, once
            if (objects.Any(o => !o.destroyed && o.name == parts[parts.Length - 1]) || goneNames.Contains(name) || name.Contains("(Clone)")) return null;
            // Unity's GameObject.Find gives null for a name no active object has; here such a path
            // is made as blank placeholders the first time the name is asked, and later asks,
            // names of destroyed objects and clone names give null.
            goneNames.Add(name);
            GameObject root = objects.FirstOrDefault(o => !o.destroyed && o.name == parts[0] && o.transform.parent == null);
            if (root == null) { root = new GameObject(parts[0]) { placeholder = true }; }
            var cur = root.transform;
            for (int i = 1; i < parts.Length; i++)
            {
                var next = cur.children.FirstOrDefault(c => c.gameObject.name == parts[i]);
                if (next == null) { var child = new GameObject(parts[i]) { placeholder = true }; child.transform.SetParent(cur, false); next = child.transform; }
                cur = next;
            }
            return cur.gameObject.activeInHierarchy ? cur.gameObject : null;
        }

        /// <summary>An object of the scene being loaded, as its scene file would hold it: a placeholder (its unset parts are made blank on use).</summary>
        public static GameObject SceneObject(string name)
        {
            goneNames.Add(name);
            return new GameObject(name) { placeholder = true };
        }

        internal static Transform BlankChild(Transform parent, string name)
        {
            var go = parent.gameObject;
            if (!go.placeholder || go.madeChildren.Contains(name)) return null;
            go.madeChildren.Add(name);
            var child = new GameObject(name, go.asset) { placeholder = true };
            child.transform.SetParent(parent, false);
            return child.transform;
        }

        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type> {
            { typeof(Renderer), typeof(SpriteRenderer) }, { typeof(Collider2D), typeof(BoxCollider2D) }, { typeof(Collider), typeof(BoxCollider) } };

        internal static Component AddBlank(GameObject go, Type type)
        {
            if (concrete.TryGetValue(type, out var c)) type = c;
            if (type.IsAbstract || type.IsInterface || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
            return AddComponent(go, type);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform)) return go.transform;
            if (type == typeof(RectTransform)) return go.transform as RectTransform ?? ToRect(go);
            var comp = (Component)Activator.CreateInstance(type, true);
            comp.go = go;
            go.components.Add(comp);
            if (go.placeholder) FillSerialized(comp, 0);
            if (go.activeInHierarchy) Wake(comp);
            return comp;
        }

        // As in Unity, adding a RectTransform replaces the object's Transform, in the same place of the tree.
        static RectTransform ToRect(GameObject go)
        {
            var old = go.transform;
            var rt = new RectTransform { go = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.parentField = old.parentField;
            if (old.parentField != null) old.parentField.children[old.parentField.children.IndexOf(old)] = rt;
            foreach (var ch in old.children) { ch.parentField = rt; rt.children.Add(ch); }
            go.components[0] = rt;
            return rt;
        }

        static void Wake(Component comp)
        {
            if (comp.awoken || comp.destroyed) return;
            comp.awoken = true;
            if (comp is MonoBehaviour mb)
            {
                Call(mb, "Awake");
                if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) { Call(mb, "OnEnable"); QueueStart(mb); }
            }
            else if (comp is AudioSource source && source.enabled) source.Enabled(true);
        }

        internal static void QueueStart(MonoBehaviour mb) { if (!mb.started && !startQueue.Contains(mb)) startQueue.Add(mb); }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var list = startQueue.ToList(); startQueue.Clear();
                foreach (var mb in list)
                    if (!mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) { mb.started = true; Call(mb, "Start"); }
            }
        }

        internal static void Activated(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                if (!c.awoken) Wake(c);
                else if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) { Call(mb, "OnEnable"); QueueStart(mb); }
                else if (c is AudioSource source && source.enabled) source.Enabled(true);
            }
            foreach (var ch in go.transform.children.ToList()) if (ch.gameObject.activeSelfField && !ch.gameObject.destroyed) Activated(ch.gameObject);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (var ch in go.transform.children.ToList()) if (ch.gameObject.activeSelfField) Deactivated(ch.gameObject);
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    if (mb.enabled) Call(mb, "OnDisable");
                    StopCoroutines(mb, x => true);
                }
                else if (c is AudioSource source) source.Enabled(false);
        }

        internal static void Reparented(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activated(go);
            else if (!now && wasActive) Deactivated(go);
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        // Serialized references of a component on a placeholder: Unity would have them set in the scene; blank ones here.
        // The engine's own components (AudioSource, Camera, …) keep theirs unset until a script or a scene sets them.
        static void FillSerialized(Component comp, int depth)
        {
            if (depth > 2 || comp.GetType().Namespace == typeof(Engine).Namespace) return;
            for (var t = comp.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    var ft = f.FieldType;
                    if (f.GetValue(comp) is Array sized && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                    {
                        for (int i = 0; i < sized.Length; i++)
                            if (sized.GetValue(i) == null) sized.SetValue(BlankReference(comp, f.Name + "_" + i, ft.GetElementType(), depth, false), i);
                        continue;
                    }
                    if (f.GetValue(comp) != null) continue;
                    if (ft == typeof(string)) f.SetValue(comp, "");
                    else if (ft.IsArray) f.SetValue(comp, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(comp, Activator.CreateInstance(ft));
                    else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(comp, BlankReference(comp, f.Name, ft, depth));
                }
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
            && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        static Object BlankReference(Component owner, string name, Type type, int depth, bool shared = true)
        {
            if (concrete.TryGetValue(type, out var c)) type = c;
            if (type == typeof(Object) || type.IsAbstract) return null;
            if (shared && typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(Engine).Assembly)   // an array's elements are objects of their own
            {
                var existing = objects.Where(o => !o.destroyed).SelectMany(o => o.components).FirstOrDefault(x => type.IsInstanceOfType(x) && !x.destroyed);
                if (existing != null) return existing;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, owner.gameObject.asset) { placeholder = true };
                owner.gameObject.madeChildren.Add(name);
                go.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return go;
                if (type == typeof(Transform)) return go.transform;
                if (type == typeof(RectTransform)) return ToRect(go);
                var comp = (Component)Activator.CreateInstance(type, true);
                comp.go = go; go.components.Add(comp);
                FillSerialized(comp, depth + 1);
                if (go.activeInHierarchy) Wake(comp);
                return comp;
            }
            return Resources.Blank(type, name);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original.CloneAsset();
            var map = new Dictionary<object, object>();
            var root = CopyTree(src, map);
            root.name = src.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, worldStays && pos == null ? true : false);
            if (pos != null) root.transform.position = pos.Value;
            if (rot != null) root.transform.rotation = rot.Value;
            foreach (var pair in map) if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            if (root.activeInHierarchy) Activated(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false) { placeholder = src.placeholder, layer = src.layer, tag = src.tag, activeSelfField = src.activeSelfField };
            foreach (var n in src.madeChildren) go.madeChildren.Add(n);
            map[src] = go;
            var st = src.transform; var t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            map[st] = t;
            foreach (var c in src.components.Skip(1))
            {
                if (c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var ch in st.children)
            {
                if (ch.gameObject.destroyed) continue;
                var cc = CopyTree(ch.gameObject, map);
                cc.transform.parentField = t; t.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(Behaviour) || t == typeof(MonoBehaviour)) { if (f.Name.Contains("enabledField")) f.SetValue(dst, f.GetValue(src)); continue; }
                    if (!IsSerialized(f)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object && map.TryGetValue(v, out var m)) return m;
            if (v is Array a && !(v is string))
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in list) copy.Add(Remap(x, map));
                return copy;
            }
            return v;
        }

        // ---- Destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0) delayedDestroys.Add((obj, Time.time + t));
            else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivated(go);
                DestroyTree(go);
                go.transform.parentField?.children.Remove(go.transform);
                go.transform.parentField = null;
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                    StopCoroutines(mb, x => true);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var ch in go.transform.children.ToList()) DestroyTree(ch.gameObject);
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) { Call(mb, "OnDestroy"); StopCoroutines(mb, x => true); }
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            goneNames.Add(go.name);
            objects.Remove(go);
        }

        // ---- scenes ----
        internal static AsyncOperation LoadScene(string name, bool additive)
        {
            if (!BuildScenes.Contains(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return null; }
            // Every load, single or additive, takes effect at the end of the current frame; in
            // Unity an asynchronous load can take several frames.
            pendingScene = name; pendingAdditive = additive;
            var op = new AsyncOperation();
            pendingOps.Add(op);
            return op;
        }

        static void SwitchScene()
        {
            var name = pendingScene; pendingScene = null;
            if (!pendingAdditive)
            {
                foreach (var go in objects.Where(o => o.transform.parent == null && !o.keep && !o.destroyed).ToList()) DestroyNow(go);
                goneNames.Clear();
            }
            ActiveScene = name;
            Write("Scene: " + name);
            foreach (var op in pendingOps) op.Finish();
            pendingOps.Clear();
            SceneLoaded?.Invoke(name);
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        internal static bool Call(MonoBehaviour mb, string name) => Message(mb, name, null);

        internal static bool Message(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                var r = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                if (r is IEnumerator e) StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException, mb); }
            return true;
        }

        static void Report(Exception ex, MonoBehaviour mb)
        {
            Exceptions.Add(ex);
            Write("Exception in " + (mb != null ? mb.GetType().Name + " on '" + mb.name + "'" : "script") + ": " + ex);
        }

        static void ForEach(string name)
        {
            foreach (var go in objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToList())
                    if (c is MonoBehaviour mb && mb.started && mb.enabled && !mb.destroyed && go.activeInHierarchy && FindMethod(mb.GetType(), name) != null)
                        Call(mb, name);
            }
        }

        static void Broadcast(string name, object arg)
        {
            foreach (var go in objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToList())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Message(mb, name, arg);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, method = method };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Report(ex, co.owner); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = cur;
                co.yieldFrame = FrameCount;
                co.yieldPhase = phase;
                co.resumeAt = cur is WaitForSeconds w ? Time.time + w.seconds : 0f;
                return;
            }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static void Resume(LoopPhase p)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co, p)) Advance(co);
            }
        }

        static bool Ready(Coroutine co, LoopPhase p)
        {
            bool later = FrameCount > co.yieldFrame;
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return p == LoopPhase.EndOfFrame && (later || co.yieldPhase != LoopPhase.EndOfFrame);
                case WaitForFixedUpdate _: return p == LoopPhase.Fixed && later;
                case WaitForSeconds _: return p == LoopPhase.Update && later && Time.time >= co.resumeAt - 1e-5f;
                case CustomYieldInstruction c: return p == LoopPhase.Update && !c.keepWaiting;
                case AsyncOperation a: return p == LoopPhase.Update && a.isDone;
                case Coroutine other: return p == LoopPhase.Update && other.done;
                default: return p == LoopPhase.Update && later;
            }
        }

        static readonly List<Action> later = new List<Action>();
        /// <summary>For the stand-ins: runs the action in the next frame's Update phase (an answer that arrives later).</summary>
        internal static void Later(Action action) => later.Add(action);
        static void RunLater()
        {
            var list = later.ToList(); later.Clear();
            foreach (var a in list)
                try { a(); } catch (Exception ex) { Report(ex, null); }
        }

        // ---- Invoke ----
        internal static void Invoke(MonoBehaviour mb, string method, float time, float repeat) => invokes.Add((mb, method, Time.time + time, repeat));
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => i.mb == (object)mb && i.method == method);
        static void RunInvokes()
        {
            foreach (var inv in invokes.ToList())
            {
                if (inv.mb.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time < inv.at - 1e-5f || !inv.mb.gameObject.activeInHierarchy) continue;
                invokes.Remove(inv);
                if (inv.repeat >= 0) invokes.Add((inv.mb, inv.method, inv.at + Math.Max(inv.repeat, 1e-3f), inv.repeat));
                Call(inv.mb, inv.method);
            }
        }
    }

    internal enum LoopPhase { Fixed, Update, EndOfFrame }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int yieldFrame;
        internal LoopPhase yieldPhase;
        internal float resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        bool done;
        public bool isDone => done;
        /// <summary>
        /// Progress stays at 0.9 until the switch and is 1 after it; in Unity it climbs from 0
        /// while loading.
        /// </summary>
        public float progress => done ? 1f : 0.9f;
        public int priority;
        internal void Finish() { done = true; }
    }
}
