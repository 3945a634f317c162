// Stand-in for the UnityEngine engine API: transforms (every transform is a RectTransform, as on UI objects).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// World values follow the parent chain through position, scale and the turn about z.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPositionValue;
        private Vector3 localScaleValue = Vector3.one;
        private Vector3 localEulerValue;

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles
        {
            get { return Wrap(parentTransform == null ? localEulerValue : localEulerValue + parentTransform.eulerAngles); }
            set { localEulerValue = Wrap(parentTransform == null ? value : value - parentTransform.eulerAngles); }
        }

        /// <summary>
        /// Internal here; in Unity lossyScale is a public read-only property.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
        }

        private static Vector3 Wrap(Vector3 v)
        {
            return new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z));
        }

        private static float Wrap(float degrees)
        {
            degrees %= 360;
            return degrees < 0 ? degrees + 360 : degrees;
        }

        /// <summary>
        /// Private here, whereas Unity's TransformPoint and InverseTransformPoint are public.
        /// </summary>
        private Vector3 TransformPoint(Vector3 local)
        {
            Vector3 s = Vector3.Scale(lossyScale, local);
            float rad = eulerAngles.z * System.MathF.PI / 180;
            float cos = System.MathF.Cos(rad), sin = System.MathF.Sin(rad);
            return position + new Vector3(s.x * cos - s.y * sin, s.x * sin + s.y * cos, s.z);
        }

        private Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 d = world - position;
            float rad = -eulerAngles.z * System.MathF.PI / 180;
            float cos = System.MathF.Cos(rad), sin = System.MathF.Sin(rad);
            Vector3 s = lossyScale;
            return new Vector3(Divide(d.x * cos - d.y * sin, s.x), Divide(d.x * sin + d.y * cos, s.y), Divide(d.z, s.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, worldEuler = eulerAngles, worldScale = lossyScale;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                eulerAngles = worldEuler;
                Vector3 p = parent == null ? Vector3.one : parent.lossyScale;
                localScaleValue = new Vector3(Divide(worldScale.x, p.x), Divide(worldScale.y, p.y), Divide(worldScale.z, p.z));
            }
            gameObject.SyncTree();
        }

        internal void SetParentRaw(Transform parent)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = parent;
            if (parent != null)
                parent.children.Add(this);
        }

        internal void CopyLocal(Transform from)
        {
            localPositionValue = from.localPositionValue;
            localScaleValue = from.localScaleValue;
            localEulerValue = from.localEulerValue;
            ((RectTransform)this).sizeDelta = ((RectTransform)from).sizeDelta;
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// On a placeholder object the missing children up to index are made.
        /// </summary>
        public Transform GetChild(int index)
        {
            // On an object that is not a placeholder, an index past the end throws the list's
            // ArgumentOutOfRangeException, whereas Unity throws a UnityException.
            while (gameObject.placeholder && children.Count <= index)
                AddChild(children.Count.ToString());
            return children[index];
        }

        /// <summary>
        /// A path of child names, inactive children included. On a placeholder object each name is
        /// looked for among all the descendants, and made under the current object when it is
        /// nowhere below.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = current.children.FirstOrDefault(c => c.name == part);
                if (next == null && current.gameObject.placeholder)
                    next = current.Descendants().FirstOrDefault(c => c.name == part) ?? current.AddChild(part);
                if (next == null)
                    return null;
                current = next;
            }
            return current;
        }

        // Breadth first, so a nearer object wins.
        private IEnumerable<Transform> Descendants()
        {
            var queue = new Queue<Transform>(children);
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                yield return t;
                foreach (Transform child in t.children)
                    queue.Enqueue(child);
            }
        }

        internal Transform AddChild(string childName)
        {
            var child = new GameObject(childName, gameObject.inScene) { placeholder = gameObject.placeholder };
            child.transform.SetParent(this, false);
            return child.transform;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    /// <summary>
    /// Anchors and pivot sit at the parent's centre, so the anchored position is the local position.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
    }
}
