// Stand-in for UnityEngine's Behaviour and MonoBehaviour (engine not available here).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb && gameObject != null && !gameObject.isAsset && gameObject.activeInHierarchy)
                {
                    if (value) Engine.Wake(mb); else Engine.Disable(mb);
                }
            }
        }
        // Called once per frame before scripts' Update while enabled and active (Behaviours that are not MonoBehaviours).
        protected internal virtual void EngineUpdate() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;
        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = Engine.Call(this, methodName, value == null ? new object[0] : new[] { value }, false, out bool found);
            if (!found) Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return r is IEnumerator e ? Engine.StartRoutine(this, e, methodName) : null;
        }
        public void StopCoroutine(string methodName) { Engine.StopRoutines(this, methodName); }
        public void StopAllCoroutines() { Engine.StopRoutines(this, null); }
        /// <summary>
        /// A missing method is skipped without a message when due; Unity logs an error for it.
        /// </summary>
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.name == methodName); }
        public static void print(object message) { Debug.Log(message); }
    }
}
