// Stand-in for the Unity engine (UnityEngine): plain, no rendering. A GameObject holds its
// components; its transform is always a RectTransform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        // false for assets (prefabs made by Resources): they get no messages.
        internal bool m_IsScene;
        private readonly RectTransform m_Transform;

        public GameObject() : this("New Game Object", true)
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool scene)
        {
            this.name = name;
            m_IsScene = scene;
            m_Transform = new RectTransform();
            Attach(m_Transform);
            if (scene)
            {
                Engine.g_SceneObjects.Add(this);
            }
        }

        /// <summary>
        /// Any int is accepted here, while Unity allows only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }

        public Transform transform { get { return m_Transform; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = m_Transform.m_Parent;
                return m_ActiveSelf && (parent is null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.OnActiveChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + type + " is not a component type that can be added.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return m_Transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (m_IsScene)
            {
                Engine.Register(c);
                if (activeInHierarchy)
                {
                    Engine.ActivateComponent(c);
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        // Self first, then the children depth first; inactive ones included.
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            // Components on inactive objects are included, whereas Unity's parameterless
            // GetComponentsInChildren leaves them out.
            List<T> list = new List<T>();
            CollectInChildren(list);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list)
        {
            list.AddRange(GetComponents<T>());
            foreach (Transform child in m_Transform.m_Children)
            {
                child.gameObject.CollectInChildren(list);
            }
        }
    }
}
