// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour (Invoke, coroutines) and the yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;
        internal bool _awoken, _enableSent, _started, _startQueued;

        public Component()
        {
            _go = Engine._pendingGo;
        }

        public GameObject gameObject => _go;

        public Transform transform => _go?.transform;


        internal override string GetName() { return _go != null ? _go._name : _name; }

        internal override void SetName(string value)
        {
            if (_go != null)
                _go._name = value ?? "";
            else
                _name = value ?? "";
        }

        public T GetComponent<T>() { return _go.GetComponent<T>(); }

        public Component GetComponent(Type type) { return _go.GetComponent(type); }

        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return _go.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }


    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && _go != null && _go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }


        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c._root == routine); }

    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;

        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    /// A running coroutine: its enumerator and the time its last yield (WaitForSeconds or WaitForSecondsRealtime) waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _root;
        internal float _until;
        internal bool _realtime, _done;

        internal bool Ready => (_realtime ? Time.unscaledTime : Time.time) >= _until - 1e-5f;

        /// Runs until the next yield; done once the enumerator ends.
        internal void Run()
        {
            while (_root.MoveNext())
            {
                // Only the two wait types pause the coroutine here. Any other yielded value, null
                // or a nested Coroutine included, resumes at once in the same frame, whereas Unity
                // waits one frame for null and waits for a yielded coroutine to finish.
                switch (_root.Current)
                {
                    case WaitForSeconds w:
                        _until = Time.time + w._seconds;
                        _realtime = false;
                        return;
                    case WaitForSecondsRealtime r:
                        _until = Time.unscaledTime + r.waitTime;
                        _realtime = true;
                        return;
                }
            }
            _done = true;
        }
    }
}
