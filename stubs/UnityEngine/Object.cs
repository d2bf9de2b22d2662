// Stand-in for the Unity engine (UnityEngine), not the engine: objects, game objects, components and
// the copy that Instantiate makes, with plain working bodies. No rendering, physics or scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<Object> s_live = new List<Object>();
        private string m_objectName = "";
        internal bool m_destroyed;

        public Object() => Track(this);

        private static void Track(Object obj)
        {
            lock (s_live) s_live.Add(obj);
        }

        public virtual string name
        {
            get => m_objectName;
            set => m_objectName = value;
        }

        /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
        public static implicit operator bool(Object obj) => obj is not null && !obj.m_destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b) return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && !this;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name;

        internal static IEnumerable<T> Live<T>()
        {
            lock (s_live) return s_live.Where(o => !o.m_destroyed).OfType<T>().ToList();
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The copy wakes inside this call while it still has the original's position and
            // rotation, and only afterwards is it moved. The engine places the copy before its
            // Awake runs.
            var clone = Instantiate(original, null, false);
            if (clone is GameObject go)
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            }
            return clone;
        }

        /// <summary>
        /// Copies the object as the engine's serializer does: the game object with its children and
        /// components, serializable data deep-copied, references inside the copied hierarchy pointed
        /// at the copies and references outside it kept. Awake runs when the copy is active.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var map = new Dictionary<object, object>();
            Object clone;
            if (original is ScriptableObject so)
            {
                clone = (Object)so.MemberwiseClone();
                Track(clone);
                map[so] = clone;
                CopyFields(clone, map);
            }
            else
            {
                var source = original is Component c ? c.gameObject : (GameObject)(Object)original;
                var go = CloneHierarchy(source, map);
                go.name = source.name + "(Clone)";
                foreach (var component in map.Values.OfType<Component>().ToList()) CopyFields(component, map);
                if (parent) go.transform.SetParent(parent, worldPositionStays);
                go.AwakeIfActive();
                clone = (Object)map[original];
            }
            return (T)clone;
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { m_activeSelf = source.m_activeSelf };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.position = source.transform.position;
            go.transform.rotation = source.transform.rotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var component in source.m_components.Where(x => x is not Transform))
            {
                var copy = (Component)component.MemberwiseClone();
                Track(copy);
                copy.m_gameObject = go;
                copy.m_awoken = false;
                go.m_components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.m_children.ToList())
                CloneHierarchy(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        private static void CopyFields(object target, Dictionary<object, object> map)
        {
            for (var type = target.GetType(); type != null && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(target, CopyValue(field.GetValue(target), map));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            switch (value)
            {
                case Object _:
                    return value;
                case Array array:
                    var newArray = (Array)array.Clone();
                    map[value] = newArray;
                    for (var i = 0; i < newArray.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    map[value] = newList;
                    foreach (var item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            var valueType = value.GetType();
            // A reference to a type from another assembly or without [Serializable], a Dictionary
            // for example, is kept as is, so the original and the copy share it. The engine does
            // not serialize such fields, so its copy holds whatever the field initializer gives.
            if (valueType.Assembly != typeof(Object).Assembly || !valueType.IsDefined(typeof(SerializableAttribute), false)) return value;
            var copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(value, null);
            map[value] = copy;
            CopyFields(copy, map);
            return copy;
        }

        /// <summary>
        /// Destruction happens at once here, and a destroyed component stays in its object's
        /// component list, so GetComponent keeps returning it. The engine destroys at the end of
        /// the frame and then removes the component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.m_children.ToList()) Destroy(child.gameObject);
                go.SendMessage("OnDestroy");
                foreach (var component in go.m_components) component.m_destroyed = true;
                go.transform.SetParent(null, true);
            }
            obj.m_destroyed = true;
            lock (s_live) s_live.Remove(obj);
        }

        /// <summary>Loading a scene destroys nothing in the stand-in, so every object already outlives it.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>Runs a message (Awake, Update, OnDestroy, ...) on a component, as the engine does.</summary>
        internal static bool Invoke(object target, string methodName)
        {
            MethodInfo method = null;
            for (var type = target.GetType(); type != null && method == null; type = type.BaseType)
                method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (method == null) return false;
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown in Awake or another message reaches the caller, such as
                // AddComponent or Instantiate. The engine logs such an exception and carries on.
                ExceptionDispatchInfo.Capture(e.InnerException!).Throw();
            }
            return true;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = Activator.CreateInstance<T>();
            Invoke(instance, "Awake");
            return instance;
        }
    }

    public class Sprite : Object
    {
    }
}
