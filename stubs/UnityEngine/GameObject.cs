// Stand-in for UnityEngine's GameObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeField = true, keepOnLoad, isAsset;
        readonly Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            isAsset = Resources.loading;
            if (!isAsset) Engine.objects.Add(this);
            tr = (Transform)Attach(new Transform());
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        /// <summary>
        /// Any string can be set as the tag here, and CompareTag is a plain string comparison;
        /// Unity instead rejects a tag that is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool activeSelf { get { return activeField; } }
        public bool activeInHierarchy { get { return activeField && (tr.p == null || tr.p.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (activeField == value) return;
            bool was = activeInHierarchy;
            activeField = value;
            bool now = activeInHierarchy;
            if (now && !was) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (!isAsset) Engine.components.Add(c);
            return c;
        }

        public Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            Component c = Attach((Component)Cloner.New(t));
            if (isAsset) return c;
            if (!(c is Behaviour)) c.OnAttached();
            else if (c is MonoBehaviour mb && activeInHierarchy) Engine.Wake(mb);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type t)
        {
            foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component[] GetComponents(Type t) { return Collect(t, false, false).ToArray(); }
        public T[] GetComponents<T>() where T : Component { return Collect(typeof(T), false, false).ConvertAll(c => (T)c).ToArray(); }
        public Component GetComponentInChildren(Type t) { List<Component> l = Collect(t, true, false); return l.Count > 0 ? l[0] : null; }
        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
        public Component[] GetComponentsInChildren(Type t) { return GetComponentsInChildren(t, false); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return Collect(t, true, includeInactive).ToArray(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return Collect(typeof(T), true, includeInactive).ConvertAll(c => (T)c).ToArray(); }

        List<Component> Collect(Type t, bool children, bool inactive, List<Component> into = null)
        {
            into = into ?? new List<Component>();
            if (children && !inactive && !activeInHierarchy) return into;
            foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) into.Add(c);
            if (children) foreach (Transform ch in tr.children.ToArray()) ch.gameObject.Collect(t, true, inactive, into);
            return into;
        }

        public void SendMessage(string m) { SendMessage(m, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string m, object v) { SendMessage(m, v, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string m, SendMessageOptions o) { SendMessage(m, null, o); }
        public void SendMessage(string m, object v, SendMessageOptions o)
        {
            if (!Engine.Send(this, m, v) && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + m + " has no receiver!");
        }
        public void BroadcastMessage(string m) { BroadcastMessage(m, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string m, object v) { BroadcastMessage(m, v, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string m, SendMessageOptions o) { BroadcastMessage(m, null, o); }
        public void BroadcastMessage(string m, object v, SendMessageOptions o)
        {
            bool any = false;
            foreach (Component c in Collect(typeof(Transform), true, false)) any |= Engine.Send(c.gameObject, m, v);
            if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + m + " has no receiver!");
        }
        public void SendMessageUpwards(string m) { SendMessageUpwards(m, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string m, object v) { SendMessageUpwards(m, v, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string m, SendMessageOptions o) { SendMessageUpwards(m, null, o); }
        public void SendMessageUpwards(string m, object v, SendMessageOptions o)
        {
            bool any = false;
            for (Transform t = tr; t != null; t = t.p) any |= Engine.Send(t.gameObject, m, v);
            if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + m + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
            {
                if (!go || !go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    string path = name.TrimStart('/'), first = path.Split('/')[0];
                    if (go.tr.p == null && go.name == first && go.tr.Find(path.Substring(first.Length).TrimStart('/')) is Transform t && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
                else if (go.name == name) return go;
            }
            return null;
        }
    }
}
