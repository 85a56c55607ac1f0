// Stand-in for the Unity engine's Transform and RectTransform. Find creates any missing
// descendant on the way, as the stand-in scene holds what a script looks up.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 position
        {
            // World position here only adds up local positions and ignores the parents' rotation
            // and scale, which Unity's position applies.
            get { return parentTransform != null ? parentTransform.position + localPosition : localPosition; }
            set { localPosition = parentTransform != null ? value - parentTransform.position : value; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(gameObject);
            }
            // The local position stays as it is, so the world position changes; Unity's SetParent
            // keeps the world position by default.
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                Engine.AddRoot(gameObject);
            }
            Engine.AwakeTree(gameObject);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = current.children.Find(t => t.gameObject.name == part && !t.isDestroyed);
                if (next == null)
                {
                    next = new GameObject(part, false).transform;
                    next.SetParent(current);
                }
                current = next;
            }
            return current;
        }

        public void Rotate(Vector3 axis, float angle)
        {
            eulerAngles = eulerAngles + axis * angle;
        }
    }

    public class RectTransform : Transform
    {
    }
}
