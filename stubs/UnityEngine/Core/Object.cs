// Stand-in for Unity's UnityEngine.Object: the null rule, Instantiate (field-copy clone), Destroy and the Find family.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        static bool IsNull(Object o) { return o is null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static Object Instantiate(Object original) { return Clone(original, null, null, null, true); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, null, null, false); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Clone(original, parent, null, null, worldPositionStays); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, position, rotation, true); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, position, rotation, true); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null, true); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null, null, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, null, null, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, position, rotation, true); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, position, rotation, true); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj) EngineLoop.QueueDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object marks its root here. Unity applies DontDestroyOnLoad only to root
            // GameObjects and logs a warning for any other.
            if (go) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type) { return EngineLoop.FindAll(type, false).ToArray(); }

        // ---- Instantiate: Unity serialises and deserialises; here serialised fields are copied,
        // references into the cloned hierarchy are pointed at the clone.
        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var plainMap = new Dictionary<object, object>();
                CopyFields(original, copy, plainMap);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            GameObject cloneGo;
            EngineLoop.building++;
            try
            {
                cloneGo = CloneHierarchy(sourceGo, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                cloneGo.name = sourceGo.name + "(Clone)";
                Transform t = cloneGo.transform;
                if (parent != null) t.SetParent(parent, worldPositionStays);
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            }
            finally { EngineLoop.building--; }
            EngineLoop.Refresh(cloneGo);
            return original is GameObject ? cloneGo : (Object)map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.activeSelfField = source.activeSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            CopyFields(source.transform, go.transform, map);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectField = go;
                if (c is Behaviour b) ((Behaviour)copy).enabledField = b.enabledField;
                go.components.Add(copy);
                EngineLoop.RegisterComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children.ToList())
                CloneHierarchy(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            string assembly = from.GetType().Assembly.GetName().Name;
            bool builtIn = assembly == "UnityEngine" || assembly == "Assets";
            for (Type type = from.GetType(); type != null && type != typeof(Object) && type != typeof(Component) && type != typeof(MonoBehaviour) && type != typeof(Transform); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!builtIn && !IsSerialized(f)) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map));
                }
        }

        // Unity's serializer never leaves a script's serialised string, array, list or [Serializable]
        // field null, also for AddComponent: empty values stand where the scene sets none.
        internal static void InitSerializedFields(object target, int depth = 0)
        {
            string assembly = target.GetType().Assembly.GetName().Name;
            if (assembly == "UnityEngine" || assembly == "Assets" || depth > 7) return;
            for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(ScriptableObject) && type != typeof(object); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    Type t = f.FieldType;
                    object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);
                    if (!t.IsArray && t != typeof(string) && !(value is IList)) InitSerializedFields(value, depth + 1);
                    f.SetValue(target, value);
                }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.Assembly == typeof(Object).Assembly || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Delegate d)
            {
                if (d.GetInvocationList().Length > 1)
                    return Delegate.Combine(d.GetInvocationList().Select(x => (Delegate)CloneValue(x, map)).ToArray());
                return d.Target != null && map.TryGetValue(d.Target, out object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
            }
            if (map.TryGetValue(value, out object done)) return done;
            Type t = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CloneValue(item, map));
                return copy;
            }
            if (!t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(t, true);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            InitSerializedFields(so);
            EngineLoop.CallMessage(so, "Awake", null);
            EngineLoop.CallMessage(so, "OnEnable", null);
            return so;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Only registered GameObjects and components are found, prefab ones included. Objects made
        /// by ScriptableObject.CreateInstance are never registered, so they are never returned,
        /// unlike Unity, which returns every loaded object of the type, assets included.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return EngineLoop.FindAll(typeof(T), true).Cast<T>().ToArray(); }
    }
}
