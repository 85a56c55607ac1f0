// Stand-in for the Unity engine's GameObject. Every object's transform is a RectTransform;
// GetComponent adds the component when the object has none, as the stand-in scene holds what a
// script looks up.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        /// <summary>
        /// A prefab lives outside the scene: its components never wake, its clones do.
        /// </summary>
        internal bool isPrefab;
        bool active = true;
        readonly RectTransform rect;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool isRoot)
        {
            this.name = name;
            // Unity gives a new GameObject a plain Transform, but this stub always gives it a
            // RectTransform.
            rect = new RectTransform();
            rect.Attach(this);
            components.Add(rect);
            if (isRoot)
            {
                Engine.AddRoot(this);
            }
        }

        public Transform transform
        {
            get { return rect; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || isDestroyed || isPrefab)
                {
                    return false;
                }
                Transform parent = rect.parent;
                return parent != null ? parent.gameObject.activeInHierarchy : Engine.roots.Contains(this);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            if (value)
            {
                Engine.AwakeTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.Attach(this);
            components.Add(component);
            if (activeInHierarchy)
            {
                Engine.Wake(component);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.isDestroyed)
                {
                    return c;
                }
            }
            // When no live component matches, this stub adds one unless the type is abstract or
            // the object is destroyed; Unity's GetComponent returns null instead.
            if (type.IsAbstract || isDestroyed)
            {
                return null;
            }
            return AddComponent(type);
        }

        /// <summary>
        /// Finds a component without adding one.
        /// </summary>
        public bool TryGetComponent<T>(out T component) where T : Component
        {
            component = (T)components.Find(c => c is T && !c.isDestroyed);
            return component != null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.FindAll(c => c is T && !c.isDestroyed).ConvertAll(c => (T)c).ToArray();
        }

        internal T FindInTree<T>() where T : Object
        {
            if (!activeInHierarchy)
            {
                return null;
            }
            foreach (Component c in components)
            {
                if (c is T found && !c.isDestroyed)
                {
                    return found;
                }
            }
            foreach (Transform child in rect.children.ToArray())
            {
                T found = child.gameObject.FindInTree<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Calls the named method, with no argument or with value, on every component that has it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                Engine.Send(c, methodName, value == null ? new object[0] : new object[] { value });
            }
        }

        /// <summary>
        /// Starts at a root of the loaded scene or of DontDestroyOnLoad; null when there is no such
        /// root.
        /// </summary>
        public static GameObject Find(string path)
        {
            // Unlike Unity, a name without '/' matches only a root here, not any active object by
            // that name. A missing path under a matched root is created through Transform.Find
            // rather than giving null.
            string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject root in Engine.roots)
            {
                if (root.name == parts[0] && root.activeInHierarchy)
                {
                    return parts.Length == 1 ? root : root.transform.Find(parts[1]).gameObject;
                }
            }
            return null;
        }

        internal static GameObject Clone(GameObject source)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.active = source.active;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component added = (Component)Activator.CreateInstance(c.GetType());
                added.Attach(copy);
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    // Only public fields are copied, and references still point into the source
                    // tree. Unity's Instantiate also copies private SerializeField fields and
                    // remaps references that point inside the cloned hierarchy.
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(added, field.GetValue(c));
                    }
                }
                copy.components.Add(added);
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject).transform.SetParent(copy.transform);
            }
            return copy;
        }
    }
}
