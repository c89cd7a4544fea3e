// Engine stand-in: objects, components, transforms and the script base class, with the engine's null rule and lifecycle hooks.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o == null);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Instantiate(original, null, position, rotation);
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.comps)
                        if (c is T t) return t;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal readonly RectTransform rt;
        internal bool asset, active = true;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            // Every object gets a RectTransform here, whereas Unity gives objects outside a canvas
            // a plain Transform, so casting transform to RectTransform always works in this stub.
            rt = new RectTransform();
            rt.Attach(this);
            comps.Add(rt);
            asset = Engine.buildingAsset;
            if (register && !asset) Engine.roots.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => rt;
        public string tag { get => _tag; set => _tag = value; }
        public bool activeSelf => active;
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active) return false;
                var p = rt.parentT;
                return p == null ? !asset : p.go.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was && !now) Engine.Deactivate(this);
            else if (!was && now) Engine.Activate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t)) return rt;
            var c = (Component)Activator.CreateInstance(t);
            c.Attach(this);
            comps.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy && !Engine.building) Engine.Wake(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t)
        {
            foreach (var c in comps)
                if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            // A missing engine component is added blank (the plain UI nodes); a game script is not.
            if (t.Assembly == typeof(GameObject).Assembly && !t.IsAbstract && typeof(Behaviour).IsAssignableFrom(t) && t != typeof(MonoBehaviour))
                return AddComponent(t);
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.SceneObjects())
                if (go._tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal long order;
        internal void Attach(GameObject g) { go = g; order = ++Engine.addCounter; }
        public GameObject gameObject => go;
        public Transform transform => go?.rt;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        internal virtual Component CloneTo(GameObject g)
        {
            var c = (Component)MemberwiseClone();
            c.destroyed = false;
            c.Attach(g);
            c.AfterClone();
            return c;
        }
        internal virtual void AfterClone() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour mb) Engine.EnabledChanged(mb); }
        }
        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, live, started;
        internal List<Coroutine> routines = new List<Coroutine>();
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) { foreach (var c in routines.ToArray()) if (c.e == routine) Engine.Stop(c); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) Engine.Stop(routine); }
        public void StopAllCoroutines() { foreach (var c in routines.ToArray()) Engine.Stop(c); }
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.Now + time, frame = Time.frame });
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector2 anchored;
        internal Vector2 size = new Vector2(100, 100);
        internal Vector3 scale = Vector3.one, euler;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool was = go.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(go);
            parentT = p;
            if (p != null) p.children.Add(this); else if (!go.asset) Engine.roots.Add(go);
            if (worldPositionStays) position = world;
            bool now = go.activeInHierarchy;
            if (was && !now) Engine.Deactivate(go);
            else if (!was && now && !Engine.building) Engine.Activate(go);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Clamp(index, 0, parentT.children.Count), this);
        }

        // A "/" path below this transform; a missing node is created on the spot, empty and active.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = t.children.Find(c => c.go.name == part);
                if (next == null)
                {
                    var g = new GameObject(part, false) { asset = go.asset };
                    next = g.rt;
                    next.parentT = t;
                    t.children.Add(next);
                }
                t = next;
            }
            return t;
        }

        /// <summary>
        /// Only x and y are kept: a z given here is dropped and reads back as 0, unlike in Unity.
        /// </summary>
        public Vector3 localPosition { get => anchored; set => anchored = value; }
        public Vector3 position
        {
            // World position is the sum of the parents' offsets; unlike in Unity, parent scale and
            // rotation do not bear on it.
            get => parentT == null ? (Vector3)anchored : parentT.position + (Vector3)anchored;
            set => anchored = parentT == null ? (Vector2)value : (Vector2)(value - parentT.position);
        }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Vector3 eulerAngles
        {
            get => euler;
            set => euler = new Vector3(Mathf.Repeat(value.x, 360), Mathf.Repeat(value.y, 360), Mathf.Repeat(value.z, 360));
        }
        /// <summary>
        /// Local and world rotation are one value here, whereas Unity composes a child's local
        /// rotation with its parents' rotation.
        /// </summary>
        public Vector3 localEulerAngles { get => eulerAngles; set => eulerAngles = value; }
        public Quaternion rotation { get => Quaternion.Euler(euler); set => eulerAngles = value.eulerAngles; }
        public Quaternion localRotation { get => rotation; set => rotation = value; }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public void Rotate(Vector3 axis, float angle) => eulerAngles = euler + axis * angle;
        public void Rotate(Vector3 eulers) => eulerAngles = euler + eulers;
        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) =>
            position = position + (relativeTo == Space.World ? translation : rotation * translation);
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => anchored; set => anchored = value; }
        public Vector2 sizeDelta { get => size; set => size = value; }
        public Rect rect => new Rect(-size.x / 2, -size.y / 2, size.x, size.y);
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator e;
        internal bool done, endOfFrame;
        internal long readyFrame;
        internal double resumeAt;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Out.WriteLine(message);
    }
}
