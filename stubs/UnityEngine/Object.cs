// Stand-in for the Unity engine: UnityEngine.Object (identity, fake null, Instantiate, Destroy, FindObjectOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        internal int _id = ++_nextId;
        internal bool _destroyed;
        internal string _name = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return _name; }
        internal virtual void SetName(string value) { _name = value ?? ""; }

        public int GetInstanceID() { return _id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other == null)
                return IsNull(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return _id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj, float t = 0f) { Engine.DestroyLater(obj, t); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.LiveComponents().FirstOrDefault(c => type.IsInstanceOfType(c) && c._go.activeInHierarchy);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject or a Component can be cloned here, and any other Object fails this
            // cast. Unity's Instantiate copies any Object, such as a ScriptableObject.
            GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            var root = CloneTree(srcRoot, map, made);
            root._name = srcRoot._name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            }
            if (parent != null)
                root.transform.SetParentNoMessages(parent, worldPositionStays);
            Engine.ActivateNew(made);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var go = new GameObject(src._name, true);
            go._activeSelf = src._activeSelf;
            map[src] = go;
            made.Add(go);
            var st = src.transform;
            var t = go.transform;
            map[st] = t;
            t._localPosition = st._localPosition;
            t._localRotation = st._localRotation;
            t._localScale = st._localScale;
            foreach (var c in src._components)
            {
                if (c is Transform)
                    continue;
                map[c] = go.CreateComponent(c.GetType());
            }
            foreach (var child in st._children)
            {
                var cg = CloneTree(child.gameObject, map, made);
                cg.transform._parent = t;
                t._children.Add(cg.transform);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> _fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// The fields Unity serializes: public or [SerializeField], not static, const or [NonSerialized], of this type and its bases.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (_fieldCache.TryGetValue(type, out var fields))
                return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        list.Add(f);
                }
            }
            return _fieldCache[type] = list.ToArray();
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                if (TryCopyValue(f.GetValue(src), f.FieldType, map, depth, out var v))
                    f.SetValue(dst, v);
            }
        }

        static bool TryCopyValue(object v, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v == null || type.IsValueType || v is string)
                return true;
            if (v is Object uo)
            {
                result = map.TryGetValue(uo, out var mapped) ? mapped : uo;
                return true;
            }
            if (depth > 10)
                return false;
            if (v is Array arr)
            {
                var et = type.GetElementType() ?? typeof(object);
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    if (TryCopyValue(arr.GetValue(i), et, map, depth + 1, out var e))
                        copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            var vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = vt.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)v)
                {
                    TryCopyValue(item, et, map, depth + 1, out var e);
                    copy.Add(e);
                }
                result = copy;
                return true;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !(vt.Namespace ?? "").StartsWith("System"))
            {
                var copy = NewPlain(vt);
                CopyFields(v, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }

        internal static object NewPlain(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
