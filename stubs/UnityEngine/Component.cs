// Stand-in for UnityEngine's Component (engine not available here).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        // Called on components that are not Behaviours after AddComponent or Instantiate.
        protected internal virtual void OnAttached() { }

        /// <summary>
        /// Compares the tag strings directly, so an undefined tag gives false with no report, where
        /// Unity also logs an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string t) { return gameObject.tag == t; }
        public Component GetComponent(Type t) { return gameObject.GetComponent(t); }
        public Component GetComponent(string t) { return gameObject.GetComponent(t); }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public Component GetComponentInChildren(Type t) { return gameObject.GetComponentInChildren(t); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        public Component[] GetComponents(Type t) { return gameObject.GetComponents(t); }
        public T[] GetComponents<T>() where T : Component { return gameObject.GetComponents<T>(); }
        public Component[] GetComponentsInChildren(Type t) { return gameObject.GetComponentsInChildren(t); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return gameObject.GetComponentsInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string m) { gameObject.SendMessage(m); }
        public void SendMessage(string m, object v) { gameObject.SendMessage(m, v); }
        public void SendMessage(string m, SendMessageOptions o) { gameObject.SendMessage(m, o); }
        public void SendMessage(string m, object v, SendMessageOptions o) { gameObject.SendMessage(m, v, o); }
        public void BroadcastMessage(string m) { gameObject.BroadcastMessage(m); }
        public void BroadcastMessage(string m, object v) { gameObject.BroadcastMessage(m, v); }
        public void BroadcastMessage(string m, SendMessageOptions o) { gameObject.BroadcastMessage(m, o); }
        public void BroadcastMessage(string m, object v, SendMessageOptions o) { gameObject.BroadcastMessage(m, v, o); }
        public void SendMessageUpwards(string m) { gameObject.SendMessageUpwards(m); }
        public void SendMessageUpwards(string m, object v) { gameObject.SendMessageUpwards(m, v); }
        public void SendMessageUpwards(string m, SendMessageOptions o) { gameObject.SendMessageUpwards(m, o); }
        public void SendMessageUpwards(string m, object v, SendMessageOptions o) { gameObject.SendMessageUpwards(m, v, o); }
    }
}
