// Stand-in for the Unity engine's UnityEngine.Object: Unity's null rules for destroyed objects,
// Instantiate, Destroy, DontDestroyOnLoad and FindObjectOfType.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool isDestroyed;

        static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.isDestroyed;
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Clones the object's tree under parent: new components of the same types with their
        /// public fields copied, woken once the clone is in place.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            GameObject clone = GameObject.Clone(source);
            clone.name = source.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.SetParent(parent);
            }
            else
            {
                Engine.AddRoot(clone);
            }
            Engine.AwakeTree(clone);
            if (original is Component comp)
            {
                return (T)(Object)clone.GetComponent(comp.GetType());
            }
            return (T)(Object)clone;
        }

        /// <summary>
        /// Destroys at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            Transform root = go.transform;
            // This stub marks the topmost ancestor of any object it is given, while Unity applies
            // DontDestroyOnLoad only to root objects and warns about others.
            while (root.parent != null)
            {
                root = root.parent;
            }
            root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject root in new List<GameObject>(Engine.roots))
            {
                T found = root.FindInTree<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
