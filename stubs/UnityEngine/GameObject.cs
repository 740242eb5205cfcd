// Stand-in for the Unity engine: GameObject (components, active state, tags, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's GameObject through Engine: components sit in a list, active state walks
    /// parent transforms, and searches filter Engine's live objects.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal Transform m_Transform;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && components.Contains(typeof(RectTransform));
            Engine.AttachTransform(this, rect ? new RectTransform() : new Transform());
            Engine.Register(this);
            if (components != null)
                foreach (Type t in components)
                    if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        // Bare object for Instantiate: transform attached, not registered, no components.
        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            Engine.AttachTransform(this, transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // A destroyed object ignores SetActive here, whereas Unity throws
            // MissingReferenceException.
            if (m_ActiveSelf == value || m_Destroyed) return;
            Engine.ChangeHierarchy(this, () => m_ActiveSelf = value);
        }

        /// <summary>
        /// An undefined tag simply compares false here, while Unity reports an error.
        /// </summary>
        public bool CompareTag(string tag) { return m_Tag == tag; }

        // ----- components -----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return Engine.Subtree(this).Where(g => includeInactive || Engine.ActiveForSearch(g))
                .Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Engine.Subtree(this).Where(g => includeInactive || Engine.ActiveForSearch(g)).SelectMany(g => g.GetComponents<T>()).ToArray();
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            result.AddRange(GetComponentsInChildren<T>(includeInactive));
        }
        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return GetComponentsInParent<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> r = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || Engine.ActiveForSearch(t.m_GameObject)) r.AddRange(t.m_GameObject.GetComponents<T>());
            return r.ToArray();
        }

        // ----- find -----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string n = name.TrimStart('/');
                int i = n.IndexOf('/');
                string first = i < 0 ? n : n.Substring(0, i);
                foreach (GameObject g in Engine.LiveObjects())
                {
                    if (g.m_Transform.m_Parent != null || g.name != first || !g.activeInHierarchy) continue;
                    Transform t = i < 0 ? g.m_Transform : g.m_Transform.Find(n.Substring(i + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag yields an empty array here, while Unity throws UnityException.
            return Engine.LiveObjects().Where(g => g.m_Tag == tag && g.activeInHierarchy).ToArray();
        }
    }
}
