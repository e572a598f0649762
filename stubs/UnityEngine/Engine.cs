// Stand-in for the Unity engine: the player loop (loading, frames, messages, Invoke, coroutines, deferred Destroy) as a host API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// What Unity's player does, driven by the host: build a scene between BeginLoad and EndLoad, then Step frames.
    public static class Engine
    {
        sealed class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public float Due, Rate;
        }

        internal static GameObject _pendingGo;
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<Component> _components = new List<Component>();
        static readonly List<MonoBehaviour> _startQueue = new List<MonoBehaviour>();
        static readonly List<Invocation> _invokes = new List<Invocation>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        /// Raised by Reset, after every object is gone (the tween library clears its tweens here).
        public static event Action Resetting;

        /// Called once a frame with (scaled, unscaled) delta time, after coroutines and before deferred Destroys.
        public static Action<float, float> TweenUpdate;

        /// Exceptions thrown by messages, invokes, coroutines and tweens (logged, as Unity does, and kept here until Reset).
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static bool IsLoading { get; private set; }

        public static IReadOnlyList<GameObject> Roots => _objects.Where(o => !o._destroyed && o.transform._parent == null).ToList();

        internal static void Register(GameObject go) { _objects.Add(go); }

        internal static IEnumerable<Component> LiveComponents() { return _components.Where(c => !c._destroyed); }

        internal static int RootIndex(GameObject go) { return Roots.ToList().IndexOf(go); }

        public static void BeginLoad() { IsLoading = true; }

        /// Awake and OnEnable, in creation order, to the components of active objects.
        public static void EndLoad()
        {
            IsLoading = false;
            foreach (var c in _components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed && mb._go.activeInHierarchy)
                    Wake(mb);
            }
        }

        /// Forgets every object (OnDisable and OnDestroy first), every asset, invoke and coroutine; Time back to 0.
        public static void Reset()
        {
            var all = _components.OfType<MonoBehaviour>().Where(c => !c._destroyed).ToArray();
            foreach (var c in all)
                Sleep(c);
            foreach (var c in all.Where(c => c._awoken))
                SendSafe(c, "OnDestroy");
            foreach (var o in _objects)
                o._destroyed = true;
            foreach (var c in _components)
                c._destroyed = true;
            _objects.Clear();
            _components.Clear();
            _startQueue.Clear();
            _invokes.Clear();
            _coroutines.Clear();
            _destroyQueue.Clear();
            Exceptions.Clear();
            Resources.Forget();
            Camera._main = null;
            IsLoading = false;
            Time.Reset();
            Resetting?.Invoke();
        }

        /// One frame: Starts, Updates, due Invokes, coroutines, tweens, deferred Destroys.
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            RunStarts();
            // Update is the only per-frame message sent here; Unity also sends FixedUpdate and
            // LateUpdate, which never reach a behaviour in this loop.
            foreach (var c in _components.ToArray())
            {
                if (c is MonoBehaviour mb && mb._started && !mb._destroyed && mb.enabled && mb._go.activeInHierarchy)
                    SendSafe(mb, "Update");
            }
            RunInvokes();
            RunCoroutines();
            try
            {
                TweenUpdate?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
            }
            catch (Exception e)
            {
                Log(e);
            }
            var due = _destroyQueue.Where(d => d.Value <= Time.time).ToList();
            _destroyQueue.RemoveAll(d => d.Value <= Time.time);
            foreach (var d in due)
                DestroyNow(d.Key);
        }

        static void RunStarts()
        {
            while (_startQueue.Count > 0)
            {
                var queue = _startQueue.ToArray();
                _startQueue.Clear();
                foreach (var mb in queue)
                {
                    mb._startQueued = false;
                    if (mb._started || mb._destroyed || !mb.enabled || !mb._go.activeInHierarchy)
                        continue;
                    mb._started = true;
                    SendSafe(mb, "Start");
                }
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb._awoken && !mb._destroyed && mb._go.activeInHierarchy)
            {
                mb._awoken = true;
                SendSafe(mb, "Awake");
            }
            if (mb._awoken && mb.enabled && !mb._enableSent && !mb._destroyed && mb._go.activeInHierarchy)
            {
                mb._enableSent = true;
                SendSafe(mb, "OnEnable");
                if (!mb._started && !mb._startQueued)
                {
                    mb._startQueued = true;
                    _startQueue.Add(mb);
                }
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb._enableSent)
                return;
            mb._enableSent = false;
            SendSafe(mb, "OnDisable");
        }

        internal static void ActivateNew(Component c)
        {
            if (!IsLoading && c is MonoBehaviour mb && c._go.activeInHierarchy)
                Wake(mb);
        }

        internal static void ActivateNew(List<GameObject> made)
        {
            if (IsLoading)
                return;
            foreach (var go in made)
            {
                foreach (var c in go._components.ToArray())
                {
                    if (c is MonoBehaviour mb && go.activeInHierarchy)
                        Wake(mb);
                }
            }
        }

        static void Subtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var child in go.transform._children)
                Subtree(child._go, list);
        }

        /// Runs a change of activeSelf or parent, then sends OnEnable/OnDisable where activeInHierarchy changed.
        internal static void ChangeActivation(GameObject go, Action change)
        {
            if (go == null)
            {
                change();
                return;
            }
            var subtree = new List<GameObject>();
            Subtree(go, subtree);
            var before = subtree.Select(o => o.activeInHierarchy).ToArray();
            change();
            if (IsLoading)
                return;
            for (int i = 0; i < subtree.Count; i++)
            {
                var o = subtree[i];
                if (o._destroyed || o.activeInHierarchy == before[i])
                    continue;
                foreach (var c in o._components.ToArray())
                {
                    if (!(c is MonoBehaviour mb))
                        continue;
                    if (before[i])
                    {
                        Sleep(mb);
                        StopCoroutines(mb, co => true);
                    }
                    else
                    {
                        Wake(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (IsLoading || !(b is MonoBehaviour mb) || mb._go == null || !mb._awoken || !mb._go.activeInHierarchy)
                return;
            if (mb.enabled)
                Wake(mb);
            else
                Sleep(mb);
        }

        static MethodInfo FindMessage(Type type, string method)
        {
            if (_messages.TryGetValue((type, method), out var m))
                return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 0);
            }
            return _messages[(type, method)] = m;
        }

        /// Calls a method of that name taking no arguments (public or not, on the type or its bases); false if there is none.
        public static bool Send(Component c, string method)
        {
            var m = FindMessage(c.GetType(), method);
            if (m == null)
                return false;
            try
            {
                // The return value is dropped, so a Start or other message declared as IEnumerator
                // never runs past its first yield, whereas Unity runs an IEnumerator Start as a
                // coroutine.
                m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        static void SendSafe(Component c, string method)
        {
            try
            {
                Send(c, method);
            }
            catch (Exception e)
            {
                Log(e);
            }
        }

        static void Log(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
        {
            _invokes.Add(new Invocation { Target = target, Method = method, Due = Time.time + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            _invokes.RemoveAll(i => ReferenceEquals(i.Target, target) && i.Method == method);
        }

        static void RunInvokes()
        {
            foreach (var inv in _invokes.ToArray())
            {
                if (!_invokes.Contains(inv) || Time.time < inv.Due - 1e-5f)
                    continue;
                if (inv.Target._destroyed || inv.Rate <= 0f)
                    _invokes.Remove(inv);
                else
                    inv.Due += inv.Rate;
                if (!inv.Target._destroyed)
                {
                    try
                    {
                        if (!Send(inv.Target, inv.Method))
                            Debug.LogError("Trying to Invoke method: " + inv.Target.GetType().Name + "." + inv.Method + " couldn't be called.");
                    }
                    catch (Exception e)
                    {
                        Log(e);
                    }
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (owner._go == null || !owner._go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = owner, _root = routine };
            _coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            try
            {
                co.Run();
            }
            catch (Exception e)
            {
                co._done = true;
                Log(e);
            }
            if (co._done)
                _coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            _coroutines.RemoveAll(c => ReferenceEquals(c._owner, owner) && which(c));
        }

        static void RunCoroutines()
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (!_coroutines.Contains(co))
                    continue;
                if (co._owner._destroyed || !co._owner._go.activeInHierarchy)
                    _coroutines.Remove(co);
                else if (co.Ready)
                    Resume(co);
            }
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (obj == null)
                return;
            _destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        /// Destroys at once: OnDisable and OnDestroy, then the object, its components and children read as null.
        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
            {
                var subtree = new List<GameObject>();
                Subtree(go, subtree);
                var behaviours = subtree.SelectMany(o => o._components).OfType<MonoBehaviour>().ToArray();
                if (!IsLoading)
                {
                    foreach (var mb in behaviours)
                        Sleep(mb);
                    foreach (var mb in behaviours.Where(b => b._awoken))
                        SendSafe(mb, "OnDestroy");
                }
                go.transform._parent?._children.Remove(go.transform);
                foreach (var o in subtree)
                {
                    o._destroyed = true;
                    foreach (var c in o._components)
                        Forget(c);
                }
                _objects.RemoveAll(o => o._destroyed);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb && !IsLoading)
                {
                    Sleep(mb);
                    if (mb._awoken)
                        SendSafe(mb, "OnDestroy");
                }
                comp._go?._components.Remove(comp);
                Forget(comp);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        static void Forget(Component c)
        {
            c._destroyed = true;
            _components.Remove(c);
            _invokes.RemoveAll(i => ReferenceEquals(i.Target, c));
            _coroutines.RemoveAll(co => ReferenceEquals(co._owner, c));
        }
    }
}
