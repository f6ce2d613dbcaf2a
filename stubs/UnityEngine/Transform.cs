// Engine stand-in: Transform (hierarchy, local and world placement) and RectTransform for UI objects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the hierarchy as a Parent link plus a Children list that Link keeps in step, and gets
    /// world position, rotation and lossyScale by walking up the parents. SetParent records
    /// activeInHierarchy before relinking and hands it to the engine afterwards.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform Parent;
        internal readonly List<Transform> Children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return Parent == null ? localPosition : Parent.TransformPoint(localPosition); }
            set { localPosition = Parent == null ? value : Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return Parent == null ? localRotation : Parent.rotation * localRotation; }
            set { localRotation = Parent == null ? value : Quaternion.Inverse(Parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return Parent == null ? localScale : Vector3.Scale(Parent.lossyScale, localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Transform parent
        {
            get { return Parent; }
            set { SetParent(value, true); }
        }

        internal Transform Root
        {
            get { return Parent == null ? this : Parent.Root; }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        /// <summary>
        /// Matches direct children by exact name only, whereas Unity's Find also takes a
        /// slash-separated path such as "A/B".
        /// </summary>
        public Transform Find(string n)
        {
            return Children.Find(c => c.name == n);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(Children).GetEnumerator();
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return Parent == null ? v : Parent.TransformPoint(v);
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (Parent != null)
            {
                p = Parent.InverseTransformPoint(p);
            }
            Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            Link(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p == null ? scale : Vector3.Scale(scale, new Vector3(1 / p.lossyScale.x, 1 / p.lossyScale.y, 1 / p.lossyScale.z));
            }
            Engine.ActiveChanged(gameObject, was);
        }

        internal void Link(Transform p)
        {
            if (Parent != null)
            {
                Parent.Children.Remove(this);
            }
            Parent = p;
            if (p != null)
            {
                p.Children.Add(this);
            }
        }

        // RectTransform 이 붙으면 Transform 을 대신한다
        internal void ReplaceWith(Transform t)
        {
            t.gameObject = gameObject;
            gameObject.Components[0] = t;
            t.localPosition = localPosition;
            t.localRotation = localRotation;
            t.localScale = localScale;
            if (Parent != null)
            {
                Parent.Children[Parent.Children.IndexOf(this)] = t;
                t.Parent = Parent;
            }
            foreach (Transform child in Children)
            {
                child.Parent = t;
                t.Children.Add(child);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Built from pivot and sizeDelta alone, as if both anchors met; Unity also adds the anchor
        /// span times the parent's size.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }
}
