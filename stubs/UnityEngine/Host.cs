// Engine stand-in: the player loop (lifecycle, coroutines, invokes, destroys, scenes, prefabs, copies) and the Host that drives it with typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public double due; public long frame; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> woken = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building, buildingAsset, endPhase;
        internal static long addCounter;
        internal static string pendingScene;
        internal static AsyncOperation asyncLoad;
        internal static TextWriter capture;
        internal static TextWriter Out => capture ?? Console.Out;

        internal static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<Transform>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i].rt);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.go;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        static List<GameObject> Tree(GameObject go, bool activeOnly)
        {
            var list = new List<GameObject>();
            void Walk(Transform t) { list.Add(t.go); foreach (var c in t.children) if (!activeOnly || c.go.active) Walk(c); }
            Walk(go.rt);
            return list;
        }

        // ---- script calls ----
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (name == "OnApplicationPause" ? 1 : 0));
            return methods[(type, name)] = m;
        }

        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return;
            // The return value is dropped: a message written as an IEnumerator, which Unity would
            // run as a coroutine (as with IEnumerator Start), never runs its body here.
            try { m.Invoke(mb, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(mb.GetType().Name + "." + name, e.InnerException); }
        }

        internal static void Report(string where, Exception e)
        {
            var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Console.Error.WriteLine($"Exception in {where}: {e.GetType().Name}: {e.Message} {at}");
        }

        // ---- lifecycle ----
        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy) return;
            if (!mb.awake)
            {
                mb.awake = true;
                woken.Add(mb);
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.live && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.live = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (building) return;
            foreach (var g in Tree(go, true))
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb) Wake(mb);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var g in Tree(go, true))
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        foreach (var r in mb.routines.ToArray()) Stop(r);
                        if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                    }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled) { if (mb.awake) Wake(mb); }
            else if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
        }

        // ---- coroutines and invokes ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            if (e == null || owner.destroyed || !owner.go.activeInHierarchy) return null;
            var c = new Coroutine { owner = owner, e = e };
            owner.routines.Add(c);
            routines.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Coroutine c) { c.done = true; c.owner.routines.Remove(c); }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.e.MoveNext(); }
            catch (Exception ex) { Report(c.owner.GetType().Name + " coroutine", ex); more = false; }
            if (!more || c.done) { Stop(c); return; }
            object y = c.e.Current;
            c.readyFrame = Time.frame + 1;
            // Only WaitForSeconds and WaitForEndOfFrame are told apart; any other yielded value, a
            // Coroutine included, resumes next frame, whereas Unity waits for a yielded coroutine
            // to finish.
            c.resumeAt = y is WaitForSeconds w ? Time.Now + w.seconds : 0;
            c.endOfFrame = y is WaitForEndOfFrame;
            if (c.endOfFrame && !endPhase) c.readyFrame = Time.frame;
        }

        static void RunRoutines(bool endOfFrame)
        {
            endPhase = endOfFrame;
            int n = routines.Count;
            for (int i = 0; i < n; i++)
            {
                var c = routines[i];
                if (!c.done && c.endOfFrame == endOfFrame && c.readyFrame <= Time.frame && Time.Now + 1e-6 >= c.resumeAt) Step(c);
            }
            routines.RemoveAll(c => c.done);
            endPhase = false;
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.frame < Time.frame && Time.Now + 1e-6 >= i.due).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner == null) continue;
                var m = Method(inv.owner.GetType(), inv.method);
                if (m == null) Console.Error.WriteLine("Invoke: no method " + inv.method);
                else Call(inv.owner, inv.method);
            }
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            destroys.Add((obj, Time.Now + t));
        }

        static void RunDestroys()
        {
            for (int i = 0; i < destroys.Count; i++)
            {
                var (obj, due) = destroys[i];
                if (due > Time.Now + 1e-6) continue;
                destroys.RemoveAt(i--);
                DestroyNow(obj);
            }
            woken.RemoveAll(m => m.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                var tree = Tree(go, false);
                foreach (var g in tree)
                    foreach (var c in g.comps.ToArray())
                        if (c is MonoBehaviour mb && mb.awake) Call(mb, "OnDestroy");
                if (go.rt.parentT != null) go.rt.parentT.children.Remove(go.rt); else roots.Remove(go);
                foreach (var g in tree) { g.destroyed = true; foreach (var c in g.comps) Kill(c); }
            }
            else if (obj is Component c)
            {
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    foreach (var r in mb.routines.ToArray()) Stop(r);
                    if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                    if (mb.awake) Call(mb, "OnDestroy");
                }
                c.go.comps.Remove(c);
                Kill(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) { mb.live = false; foreach (var r in mb.routines.ToArray()) Stop(r); }
        }

        // ---- copies ----
        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("Instantiate: the original is null or not a GameObject/Component");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var scripts = new List<MonoBehaviour>();
            var root = CloneTree(src.rt, null, map, scripts).go;
            root.name = src.name + "(Clone)";
            foreach (var s in scripts) CopyFields(s, map[s], s.GetType(), typeof(MonoBehaviour), map);
            if (parent != null) { root.rt.parentT = parent; parent.children.Add(root.rt); }
            else roots.Add(root);
            if (position.HasValue) root.rt.position = position.Value;
            if (rotation.HasValue) root.rt.rotation = rotation.Value;
            if (root.activeInHierarchy && !building) Activate(root);
            return map[original];
        }

        static Transform CloneTree(Transform t, Transform parent, Dictionary<Object, Object> map, List<MonoBehaviour> scripts)
        {
            var g = new GameObject(t.go.name, false) { tag = t.go.tag, active = t.go.active, asset = false };
            var nt = g.rt;
            nt.anchored = t.anchored; nt.size = t.size; nt.scale = t.scale; nt.euler = t.euler;
            if (parent != null) { nt.parentT = parent; parent.children.Add(nt); }
            map[t.go] = g; map[t] = nt;
            foreach (var c in t.go.comps)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc;
                if (c is MonoBehaviour mb && c.GetType().Assembly != typeof(Engine).Assembly)
                {
                    nc = (Component)Activator.CreateInstance(c.GetType());
                    nc.Attach(g);
                    ((MonoBehaviour)nc).enabled = mb.enabled;
                    scripts.Add(mb);
                }
                else nc = c.CloneTo(g);
                g.comps.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in t.children) CloneTree(ch, nt, map, scripts);
            return nt;
        }

        // The engine's copy rule: public or [SerializeField] fields of serializable types.
        static void CopyFields(object src, object dst, Type type, Type stop, Dictionary<Object, Object> map)
        {
            for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(Engine).Assembly) return t.IsValueType;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System") && !t.IsAbstract;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(CopyValue(x, map));
                    return nl;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.Assembly == typeof(Engine).Assembly) return v;
            var n = Activator.CreateInstance(t);
            CopyFields(v, n, t, null, map);
            return n;
        }

        // ---- scenes and prefabs ----
        internal static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out var p)) return p;
            buildingAsset = true;
            try { p = prefabBuilders[path](); }
            finally { buildingAsset = false; }
            p.asset = true;
            return prefabs[path] = p;
        }

        internal static void LoadNow(string name)
        {
            pendingScene = null;
            asyncLoad = null;
            foreach (var r in roots.ToArray()) DestroyNow(r);
            roots.Clear();
            woken.RemoveAll(m => m.destroyed);
            routines.RemoveAll(c => c.done);
            if (!scenes.TryGetValue(name, out var build)) { Console.Error.WriteLine("LoadScene: no scene " + name); return; }
            building = true;
            try { build(); }
            finally { building = false; }
            // Awake and OnEnable go out in the order the components were added, object by object;
            // Unity leaves the order between objects unspecified.
            var all = SceneObjects().SelectMany(g => g.comps.OfType<MonoBehaviour>()).OrderBy(m => m.order).ToList();
            foreach (var mb in all) Wake(mb);
        }

        internal static void Reset(int seed)
        {
            foreach (var g in SceneObjects().ToList()) { g.destroyed = true; foreach (var c in g.comps) Kill(c); }
            roots.Clear(); woken.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear();
            prefabs.Clear(); Resources.cache.Clear();
            pendingScene = null; asyncLoad = null;
            Time.frame = 0;
            Random.rng = new System.Random(seed);
            Input.held = Input.down = Input.up = false;
            Input.mousePosition = Vector3.zero;
        }

        // ---- one frame ----
        // Scripts woken since the last frame start before input or Update reaches them.
        internal static void StartPending()
        {
            int n = woken.Count;
            for (int i = 0; i < n; i++)
            {
                var mb = woken[i];
                if (mb.live && !mb.destroyed && !mb.started) { mb.started = true; Call(mb, "Start"); }
            }
        }

        internal static void Frame(Action tick)
        {
            StartPending();
            int n = woken.Count;
            for (int i = 0; i < n; i++)
            {
                var mb = woken[i];
                if (mb.live && !mb.destroyed && mb.started) Call(mb, "Update");
            }
            RunRoutines(false);
            RunInvokes();
            try { tick?.Invoke(); } catch (Exception e) { Report("FrameTick", e); }
            RunRoutines(true);
            RunDestroys();
            if (pendingScene != null) LoadNow(pendingScene);
            else if (asyncLoad != null && asyncLoad.allowSceneActivation)
            {
                var op = asyncLoad;
                LoadNow(op.scene);
                op.done = true;
            }
            Time.frame++;
        }

        internal static void Broadcast(string name, params object[] args)
        {
            foreach (var mb in woken.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled) Call(mb, name, args);
        }
    }

    public static class Host
    {
        public static event Action FrameTick;
        public static event Action Resetting;
        static bool quit;

        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;
        public static void RegisterPrefab(string path, Func<GameObject> build) => Engine.prefabBuilders[path] = build;

        public static void Boot(string saveFolder, string scene = "logo", int seed = 0)
        {
            // Unity keeps the device's culture; here the culture is forced to invariant, so
            // numbers format and parse with a dot on any machine.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Engine.Reset(seed);
            quit = false;
            Resetting?.Invoke();
            Application.persistentDataPath = saveFolder;
            Directory.CreateDirectory(saveFolder);
            PlayerPrefs.Load();
            Engine.LoadNow(scene);
        }

        public static void Frame() => Engine.Frame(FrameTick);

        public static void Wait(float seconds)
        {
            long frames = (long)Math.Ceiling(seconds * 60 - 1e-4);
            for (long i = 0; i < frames; i++) Frame();
        }

        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var parts = path.Split('/');
            var t = Pick(Engine.roots.Select(g => (Transform)g.rt).ToList(), parts[0]);
            for (int i = 1; i < parts.Length && t != null; i++) t = Pick(t.children, parts[i]);
            return t?.go;
        }

        // "name#k" is the k-th (from 0) of the siblings called name.
        static Transform Pick(List<Transform> list, string part)
        {
            int k = 0, hash = part.LastIndexOf('#');
            if (hash > 0 && int.TryParse(part.Substring(hash + 1), out k)) part = part.Substring(0, hash); else k = 0;
            return list.Where(t => t.go.name == part).Skip(k).FirstOrDefault();
        }

        static string Segment(List<Transform> siblings, Transform t)
        {
            int k = 0;
            foreach (var s in siblings) { if (s == t) break; if (s.go.name == t.go.name) k++; }
            return k == 0 ? t.go.name : t.go.name + "#" + k;
        }

        public static string Click(string path)
        {
            string why = Tappable(path, out var go);
            if (why.Length > 0) return why;
            var b = go.comps.OfType<Button>().FirstOrDefault();
            if (b == null || !b.enabled) return path + " has no button";
            if (!b.interactable) return path + " is not interactable";
            try { b.onClick.Invoke(); } catch (Exception e) { Engine.Report("click " + path, e); }
            Frame();
            return "";
        }

        // Why a tap cannot reach the object at path, or "" when it can. Scripts woken since the last
        // frame start first; a target scaled to 0 on either screen axis, by itself or a parent, is
        // not shown.
        static string Tappable(string path, out GameObject go)
        {
            Engine.StartPending();
            go = Find(path);
            if (go == null) return "no object at " + path;
            if (!go.activeInHierarchy) return path + " is not active";
            // A tap is refused only for an inactive or zero-scaled target; unlike Unity's
            // EventSystem there is no raycast, so covering UI, zero alpha or a CanvasGroup never
            // blocks it.
            for (var t = go.rt as Transform; t != null; t = t.parent)
                if (t.localScale.x == 0 || t.localScale.y == 0) return path + " is not shown";
            return "";
        }

        public static string Press(string path) => Pointer(path, EventTriggerType.PointerDown);
        public static string Release(string path) => Pointer(path, EventTriggerType.PointerUp);

        static string Pointer(string path, EventTriggerType type)
        {
            string why = Tappable(path, out var go);
            if (why.Length > 0) return why;
            var t = go.comps.OfType<EventTrigger>().FirstOrDefault();
            if (t == null || !t.enabled) return path + " has no event trigger";
            try { t.Fire(type, new PointerEventData()); } catch (Exception e) { Engine.Report("pointer " + path, e); }
            Frame();
            return "";
        }

        public static string Drag(float x1, float y1, float x2, float y2)
        {
            const int steps = 10;
            Input.mousePosition = new Vector3(x1, y1);
            Input.held = Input.down = true;
            Frame();
            Input.down = false;
            for (int i = 1; i <= steps; i++)
            {
                Input.mousePosition = new Vector3(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
                Frame();
            }
            Input.held = false;
            Input.up = true;
            Frame();
            Input.up = false;
            return "";
        }

        public static string Show(string path = null)
        {
            var lines = new List<string>();
            void Walk(Transform t, string p)
            {
                if (!t.go.activeInHierarchy) return;
                var text = t.go.comps.OfType<Text>().FirstOrDefault(x => x.enabled);
                if (text != null) lines.Add(p + ": " + (text.text ?? "").Replace("\r", "").Replace("\n", "\\n"));
                var b = t.go.comps.OfType<Button>().FirstOrDefault(x => x.enabled);
                if (b != null) lines.Add(p + (b.interactable ? " [button]" : " [button, not interactable]"));
                foreach (var c in t.children.ToArray()) Walk(c, p + "/" + Segment(t.children, c));
            }
            if (string.IsNullOrEmpty(path))
            {
                var rs = Engine.roots.Select(g => (Transform)g.rt).ToList();
                foreach (var r in rs) Walk(r, Segment(rs, r));
            }
            else
            {
                var go = Find(path);
                if (go == null) return "no object at " + path;
                if (!go.activeInHierarchy) return path + " is not active";
                Walk(go.rt, path);
            }
            return string.Join("\n", lines);
        }

        public static void Pause()
        {
            Engine.Broadcast("OnApplicationPause", true);
            PlayerPrefs.Save();
        }

        public static void Resume()
        {
            Engine.Broadcast("OnApplicationPause", false);
            Frame();
        }

        public static void Quit()
        {
            if (quit) return;
            quit = true;
            Engine.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static string Execute(string line)
        {
            var sw = new StringWriter();
            var old = Engine.capture;
            Engine.capture = sw;
            string result;
            try { result = Command(line.Trim()); }
            finally { Engine.capture = old; }
            string printed = sw.ToString().TrimEnd('\n', '\r');
            return printed.Length == 0 ? result : result.Length == 0 ? printed : printed + "\n" + result;
        }

        static string Command(string line)
        {
            if (line.Length == 0) return "";
            int sp = line.IndexOf(' ');
            string word = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            var nums = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float F(int i) => float.Parse(nums[i], CultureInfo.InvariantCulture);
            try
            {
                switch (word)
                {
                    case "wait": Wait(F(0)); return "";
                    case "click": return Click(rest);
                    case "press": return Press(rest);
                    case "release": return Release(rest);
                    case "drag": return Drag(F(0), F(1), F(2), F(3));
                    case "show": return Show(rest.Length == 0 ? null : rest);
                    case "pause": Pause(); return "";
                    case "resume": Resume(); return "";
                    case "quit": Quit(); return "";
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { return "bad command: " + line; }
            return "unknown command: " + line;
        }

        public static void Run(TextReader input, TextWriter output)
        {
            string line;
            while (!quit && (line = input.ReadLine()) != null)
            {
                string r = Execute(line);
                if (r.Length > 0) output.WriteLine(r);
                output.Flush();
            }
            if (!quit) { string r = Execute("quit"); if (r.Length > 0) output.WriteLine(r); }
            output.Flush();
        }
    }
}
