// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Started;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return m_GameObject.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { m_GameObject.GetComponentsInChildren(includeInactive, result); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public T GetComponentInParent<T>(bool includeInactive) { return m_GameObject.GetComponentInParent<T>(includeInactive); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_EnableCalled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            for (Type t = GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
                    int n = m.GetParameters().Length;
                    if (n > 1 || (n == 1) != (value != null)) continue;
                    IEnumerator e = (IEnumerator)m.Invoke(this, n == 0 ? new object[0] : new[] { value });
                    return Engine.StartCoroutine(this, e, methodName);
                }
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_Root == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.m_MethodName == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }
    }
}
