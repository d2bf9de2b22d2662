// Stand-in for the Unity engine (UnityEngine), not the engine: game objects hold components and a
// transform; AddComponent runs Awake on an active object, SetActive(true) wakes what has not woken,
// SendMessage calls a method on every component.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            var transform = new Transform { m_gameObject = this, m_awoken = true };
            m_components.Add(transform);
        }

        public Transform transform => (Transform)m_components[0];

        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy => m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            m_activeSelf = value;
            AwakeIfActive();
        }

        internal void AwakeIfActive()
        {
            if (!activeInHierarchy) return;
            foreach (var component in m_components.ToList().Where(c => !c.m_awoken))
            {
                component.m_awoken = true;
                Invoke(component, "Awake");
            }
            foreach (var child in transform.m_children.ToList()) child.gameObject.AwakeIfActive();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var component = Attach(componentType);
            AwakeIfActive();
            return component;
        }

        internal Component Attach(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType);
            component.m_gameObject = this;
            m_components.Add(component);
            return component;
        }

        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A method that no component defines is skipped silently here, whereas the engine's
        /// SendMessage logs an error by default when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var component in m_components.ToList()) Invoke(component, methodName);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;

        public GameObject gameObject => m_gameObject;

        public Transform transform => m_gameObject.transform;

        public override string name
        {
            get => m_gameObject.name;
            set => m_gameObject.name = value;
        }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        private Transform m_parent;
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => m_parent;

        /// <summary>
        /// worldPositionStays is ignored and nothing moves, since position is one world value. When
        /// given false, the engine keeps the local position, so the world position follows the new
        /// parent.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            m_parent?.m_children.Remove(this);
            m_parent = parent;
            parent?.m_children.Add(this);
        }
    }

    public class Collider : Component
    {
    }

    public class Rigidbody : Component
    {
    }

    public class SkinnedMeshRenderer : Component
    {
        public Transform[] bones = new Transform[0];
    }
}
