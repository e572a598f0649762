// Stand-in for the Unity engine: GameObject (components, activation, hierarchy searches).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        readonly Transform _transform;

        public GameObject() : this("New Game Object", true) { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components)
                AddComponent(t);
        }

        internal GameObject(string name, bool _)
        {
            _name = name ?? "";
            Engine.Register(this);
            // Every GameObject here gets a RectTransform as its transform. In Unity, a plain
            // GameObject gets a Transform, and only UI objects get a RectTransform.
            _transform = (Transform)CreateComponent(typeof(RectTransform));
        }

        public GameObject gameObject => this;

        public Transform transform => _transform;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = _transform; t != null; t = t._parent)
                {
                    if (!t._go._activeSelf)
                        return false;
                }
                return true;
            }
        }


        public void SetActive(bool value)
        {
            if (value == _activeSelf)
                return;
            Engine.ChangeActivation(this, () => _activeSelf = value);
        }

        internal Component CreateComponent(Type type)
        {
            Engine._pendingGo = this;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                Engine._pendingGo = null;
            }
            c._go = this;
            _components.Add(c);
            Engine._components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return _transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                    AddComponent(r.m_Type0);
            }
            var c = CreateComponent(type);
            Engine.ActivateNew(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>() { return _components.Where(c => !c._destroyed && c is T).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        /// This object always, then its children depth-first, skipping inactive ones unless asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            result.AddRange(go.GetComponents<T>());
            foreach (var child in go._transform._children)
            {
                if (includeInactive || child._go._activeSelf)
                    Collect(child._go, includeInactive, result);
            }
        }
    }
}
