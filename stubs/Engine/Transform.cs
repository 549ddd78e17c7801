// Stand-in for UnityEngine.Transform and RectTransform. Plain: a child's world position is its
// parent's plus its localPosition; parents' rotation and scale are not applied, and rotation is
// kept as Euler angles in degrees.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localEulerAngles { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// Both getters hand back the stored angles unchanged, so 360 or -90 stay as set; Unity's
        /// eulerAngles and localEulerAngles return each angle wrapped into 0 to 360.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return localEulerAngles; }
            set { localEulerAngles = value; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public int childCount => children.Count;

        public Vector3 right => Rotate(new Vector3(1f, 0f, 0f));

        public Vector3 forward => Rotate(new Vector3(0f, 0f, 1f));

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                gameObject.PropagateActivation(!wasActive);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Matches only a direct child by its exact name; Unity's Find also takes a slash-separated
        /// path such as "a/b" to reach deeper descendants.
        /// </summary>
        public Transform Find(string name)
        {
            return children.Find(child => child.name == name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        /// <summary>Turns the forward axis toward the point (pitch and yaw, no roll).</summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d == Vector3.zero)
            {
                return;
            }
            double yaw = Math.Atan2(d.x, d.z) * 180.0 / Math.PI;
            double pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180.0 / Math.PI;
            localEulerAngles = new Vector3((float)pitch, (float)yaw, 0f);
        }

        // Unity's order: roll about z, then pitch about x, then yaw about y.
        Vector3 Rotate(Vector3 v)
        {
            double x = localEulerAngles.x * Math.PI / 180.0, y = localEulerAngles.y * Math.PI / 180.0, z = localEulerAngles.z * Math.PI / 180.0;
            double x1 = v.x * Math.Cos(z) - v.y * Math.Sin(z), y1 = v.x * Math.Sin(z) + v.y * Math.Cos(z);
            double y2 = y1 * Math.Cos(x) - v.z * Math.Sin(x), z2 = y1 * Math.Sin(x) + v.z * Math.Cos(x);
            return new Vector3((float)(x1 * Math.Cos(y) + z2 * Math.Sin(y)), (float)y2, (float)(-x1 * Math.Sin(y) + z2 * Math.Cos(y)));
        }
    }

    public class RectTransform : Transform
    {
    }
}
